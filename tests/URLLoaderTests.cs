using Xunit;

public class URLLoaderTests
{
	[Fact]
	public void XmlReplyIsWalkedByPath()
	{
		var root = new XMLParser().Parse("<?xml version=\"1.0\"?><posts total=\"2\"><post id=\"7\"><title>Ponte</title></post><post id=\"9\"><title>Praça</title></post></posts>");

		Assert.Equal("2", root.GetValue("posts>0>@total"));
		Assert.Equal("9", root.GetValue("posts>0>post>1>@id"));
		Assert.Equal("Ponte", root.GetNode("posts>0>post>0>title>0").GetValue("_text"));
		Assert.Equal(2, root.GetNodeList("posts>0>post").length);
		// A path that runs past a value stops there and gives the value.
		Assert.Equal("7", root.GetValue("posts>0>post>0>@id>extra"));
	}
}
