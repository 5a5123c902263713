using System.Collections;
using System.IO;
using Xunit;

/// <summary>URL loading and the reply kinds.</summary>
public class URLLoaderTests
{
	static string File(string name, string content)
	{
		World.Reset();
		var path = Path.Combine(World.Data, name);
		System.IO.File.WriteAllText(path, content);
		return "file://" + path;
	}

	[Fact]
	public void RepliesAreLoadedByGetAndPostAndReadAsValuesXmlOrText()
	{
		World.Reset();
		var site = Path.Combine(World.Data, "site");
		World.Post(site, 4, "praça", "luz", "encontro", "2014-01-05", "text.png");
		var url = World.Site(site, out var server);
		try
		{
			var replies = new System.Collections.Generic.List<string>();
			URLLoader loader = null;
			// The callback records the reply format once for each completed load.
			loader = new URLLoader(url + "allposts/", new System.Action(() => replies.Add(loader.format)));
			loader.loadGET(new Hashtable { ["from"] = "0" });
			loader.onUpdate();
			Assert.True(loader.noErrorValues);
			Assert.Equal("4", loader.getValue("id"));
			Assert.Equal("praça", loader.getValue("place"));
			loader.loadPOST(new Hashtable { ["from"] = "0" });
			loader.onUpdate();
			// A POST to the same url returns a total count, which is 1 here for the one post.
			Assert.Equal("1", loader.getValue("total"));
			loader.url = url + "textpicture/?post=4";
			loader.load();
			// A textpicture reply has the text format, so only that format is checked.
			loader.onUpdate();
			loader.url = File("reply.xml", "<?xml version=\"1.0\"?><reply><post id=\"4\"/></reply>");
			loader.load();
			loader.onUpdate();
			Assert.Equal("4", loader.xml.GetValue("reply>0>post>0>@id"));
			// An xml reply leaves no values, so the id read earlier is gone.
			Assert.Null(loader.getValue("id"));
			Assert.Equal(new[] { "values", "values", "text", "xml" }, replies);
		}
		finally { server.Stop(); }
	}

	[Fact]
	public void ValuesKeepOnlyWholePairsAndAFailedReplyIsVoid()
	{
		string param = null;
		// When the callback is an Action<string>, it receives responseParam.
		var loader = new URLLoader(File("values.txt", "values&error=1&id=5&bad&a=b=c&list=a%2Cb+c"), new System.Action<string>(p => param = p));
		loader.responseParam = "lista";
		loader.load();
		loader.onUpdate();
		Assert.Equal("lista", param);
		// error=1 makes noErrorValues false.
		Assert.False(loader.noErrorValues);
		Assert.Equal("5", loader.getValue("id"));
		// %2C and + decode to a comma and a space. bad has no '=' and a=b=c has two, so both are
		// dropped.
		Assert.Equal("a,b c", loader.getValue("list"));
		Assert.Null(loader.getValue("bad"));
		Assert.Null(loader.getValue("a"));
		loader.url = loader.url + ".missing";
		loader.load();
		loader.onUpdate();
		// A missing file gives the void format and no xml.
		Assert.Equal("void", loader.format);
		Assert.Null(loader.xml);
	}

	[Fact]
	public void XmlPathsIndexListsAndStopEarlyOnAValue()
	{
		var root = new XMLParser().Parse("<?xml version=\"1.0\"?><posts total=\"2\"><post id=\"7\"><title>Ponte</title></post><post id=\"9\"><title>Praça</title></post></posts>");

		// A path alternates a node name and its index, using @ for an attribute and _text for the
		// node's text.
		Assert.Equal("2", root.GetValue("posts>0>@total"));
		Assert.Equal("9", root.GetValue("posts>0>post>1>@id"));
		Assert.Equal("Ponte", root.GetNode("posts>0>post>0>title>0").GetValue("_text"));
		// A path that ends on a name gives the whole list of those nodes.
		Assert.Equal(2, root.GetNodeList("posts>0>post").length);
		// A path that runs past a value stops there and gives the value.
		Assert.Equal("7", root.GetValue("posts>0>post>0>@id>extra"));
		Assert.Null(root.GetValue("posts>0>missing"));
	}
}
