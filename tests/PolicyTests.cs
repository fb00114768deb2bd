using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using CymeFen;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PolicyTests
{
	[Fact]
	public void AcceptingThePolicyReachesTheShopWithItsCoins()
	{
		var output = PlayerRun.Run("wait 2; screen; click agree; screen; click button_ok; wait 2; screen");
		var screens = output.Split("--- screen ---");
		Assert.Contains("Privacy Policy", screens[1]);
		Assert.DoesNotContain("button_ok", screens[1]);
		Assert.Contains("button_ok", screens[2]);
		Assert.Contains("text coin: 0", screens[3]);
	}

	[Fact]
	public void RussianPlayerGetsTheRussianPolicyAndTexts()
	{
		var output = PlayerRun.Run("wait 2; screen", lang: "ru_RU.UTF-8");
		Assert.Contains("text header: <b>Политика конфиденциальности</b>", output);
		Assert.Contains("text agree_text: Я прочитал(а) и принимаю Политику конфиденциальности", output);
	}

	// OK fades the overlay in before the shop loads; the consent is stored, so a second start skips the policy.
	[Fact]
	public void ConsentIsStoredAndASecondStartGoesToTheShop()
	{
		var prefs = PlayerRun.NewPrefsFile();
		var first = PlayerRun.Run("wait 2; click agree; click button_ok; screen; wait 2", prefs);
		Assert.Contains("text header:", first.Split("--- screen ---")[1]);
		Assert.Contains("PrivacyPolicyAccepted", File.ReadAllText(prefs));
		var second = PlayerRun.Run("screen", prefs);
		Assert.Contains("text coin: 0", second);
		Assert.DoesNotContain("text header:", second);
	}

	// A first-line link redirects to a document whose div id the next line names; CSS classes give bold and
	// italic (the last font-weight wins), list items their `content` bullet; a link wrapped over two lines is
	// tappable on both, up to its last character and not beside it; link addresses are HTML-decoded.
	[Fact]
	public void RedirectStylesListsAndWrappedLinks()
	{
		var dir = Path.Combine(Path.GetTempPath(), "policy-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		var doc = new Uri(Path.Combine(dir, "doc&1.html")).AbsoluteUri;
		File.WriteAllText(Path.Combine(dir, "doc&1.html"), "<div id=\"main\"><style type=\"text/css\">ul.l{list-style-type:none}"
			+ ".l>li:before{content:\"\\0025cf \"}.b{font-weight:700}.i{font-style:italic}.n{font-weight:400}</style>"
			+ "<p><span class=\"b\">Title</span></p><p><span class=\"b i\">bi</span><span class=\"b n\">plain</span><span>"
			+ new string('x', 111) + "</span><a href=\"https://example.org/wrap?x=1&amp;y=2\">wrapped link</a><span> after</span></p>"
			+ "<ul class=\"l\"><li><span>item</span></li></ul></div>");
		File.WriteAllText(Path.Combine(dir, "go.html"), "<div id=\"contents\"><style type=\"text/css\">.c{font-weight:700}</style>"
			+ "<p><span>Go: </span><a href=\"" + doc.Replace("&", "&amp;") + "\">en</a></p><p><span>main</span></p></div>");
		// The text is 125 cells of 7 x 14 wide: "wrapped" ends line 0, " link" starts line 1 (its "k" at -406).
		var output = PlayerRun.Run("wait 2; screen; click text 403 183; click text -406 169; click text -366 169; click text 263 183; click text -399 169",
			null, "en_US.UTF-8", "--policy-url-en", new Uri(Path.Combine(dir, "go.html")).AbsoluteUri);
		Directory.Delete(dir, true);
		Assert.Contains("text header: <b>Title</b>", output);
		Assert.Contains("text text: <i><b>bi</b></i>plainxxx", output);
		Assert.Contains("x<color=#1155CCFF>wrapped link</color> after\\n\t● item", output);
		var clicks = output.Split("> click text");
		Assert.Contains("url: https://example.org/wrap?x=1&y=2\n", clicks[1]);
		Assert.Contains("url: https://example.org/wrap?x=1&y=2\n", clicks[2]);
		Assert.DoesNotContain("url:", clicks[3] + clicks[4] + clicks[5]);
	}

	[Fact]
	public void FailedDownloadShowsTheCachedCopy()
	{
		var output = PlayerRun.Run("wait 2; screen", null, "en_US.UTF-8", "--policy-url-en", "file:///no/such/policy.html");
		Assert.Contains("Reading Cached Policy Text", output);
		Assert.Contains("text header: <b>Privacy Policy</b>", output);
		Assert.Contains("<color=#1155CCFF>contact us</color>", output);
	}

	// A document that downloads but does not parse (no style, a tag it does not know, one paragraph only) counts as
	// failed: the error window, whose button loads again, till the document is mended.
	[Fact]
	public void UnparsableDocumentShowsTheErrorWindowAndRetryLoadsAgain()
	{
		var file = Path.Combine(Path.GetTempPath(), "policy-bad-" + Guid.NewGuid().ToString("N") + ".html");
		const string Styled = "<div id=\"contents\"><style type=\"text/css\">.c{font-weight:700;}</style>";
		Func<string, Action> write = body => () => File.WriteAllText(file, body);
		write("<div id=\"contents\"><p><span>no style</span></p></div>")();
		Environment.SetEnvironmentVariable("POLICY_URL_EN", new Uri(file).AbsoluteUri);
		string output;
		try
		{
			output = PlayerRun.RunHere(PlayerRun.NewPrefsFile(), "wait 1; screen", write(Styled + "<p><span>Head</span></p><p><span>Body</span></p><h1>x</h1></div>"),
				"click try_again; wait 1; screen", write(Styled + "<p><span>Head only</span></p></div>"), "click try_again; wait 1; screen",
				write(Styled + "<p><span class=\"c\">Head</span></p><p><span>Body</span></p></div>"), "click try_again; wait 1; screen");
		}
		finally
		{
			Environment.SetEnvironmentVariable("POLICY_URL_EN", null);
			File.Delete(file);
		}
		var screens = output.Split("--- screen ---");
		Assert.Contains("Wrong Tag!", screens[0]);
		Assert.Contains("Unknown Tag: <b><h1></b>", screens[1]);
		foreach (var error in screens.Skip(1).Take(3))
			Assert.Contains("text no_connection: No internet connection", error);
		Assert.Contains("text header: <b>Head</b>", screens[4]);
		Assert.Contains("text text: Body", screens[4]);
	}

	// A loopback server that does not answer the first request: loading until 10 s (real time while it is
	// pending), then the error window in the player's language (whose URL was the one asked); its button loads
	// again, and the answered document shows within a frame's time of its arrival.
	[Fact]
	public void SilentServerTimesOutToTheErrorWindowAndRetryLoadsTheAnswer()
	{
		var server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		var body = System.Text.Encoding.UTF8.GetBytes("<div id=\"contents\"><style type=\"text/css\">.c{font-weight:700}</style>"
			+ "<p><span>Заголовок</span></p><p><span>Текст</span></p></div>");
		System.Threading.Tasks.Task.Run(() =>
		{
			using var silent = server.AcceptTcpClient();
			using var client = server.AcceptTcpClient();
			var stream = client.GetStream();
			var request = new byte[4096];
			stream.Read(request, 0, request.Length);
			stream.Write(System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
			stream.Write(body);
		});
		try
		{
			var url = "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/";
			var started = DateTime.UtcNow;
			var output = PlayerRun.Run("wait 5; screen; wait 6; screen; click try_again; wait 1; screen",
				null, "ru_RU.UTF-8", "--policy-url-ru", url);
			Assert.True(DateTime.UtcNow - started > TimeSpan.FromSeconds(9));
			var screens = output.Split("--- screen ---");
			Assert.Equal("\n---\n", screens[1].Substring(0, 5).Replace("\r", ""));
			Assert.Contains("text no_connection: Нет подключения к интернету", screens[2]);
			Assert.Contains("text try_again_text: Повторить", screens[2]);
			Assert.Contains("text header: Заголовок\ntext text: Текст", screens[3]);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void LocalizeMeUsesItsOwnSourceElseTheSharedManager()
	{
		Engine.Reset();
		Text own = null, shared = null;
		SceneManager.RegisterScene(90, "Localize", () =>
		{
			var source = new GameObject("s").AddComponent<DTextSource>();
			source.resource = "Localization";
			source.language = "ru";
			new GameObject("m").AddComponent<DLocalizationManager>().resource = "Localization";
			own = new GameObject("own", typeof(RectTransform)).AddComponent<Text>();
			var me = own.gameObject.AddComponent<DLocalizeMe>();
			me.textSource = source;
			me.code = "try_again";
			shared = new GameObject("shared", typeof(RectTransform)).AddComponent<Text>();
			shared.gameObject.AddComponent<DLocalizeMe>().code = "try_again";
		});
		SceneManager.LoadScene(90);
		Engine.RunFrame(Player.PlayerProgram.FrameTime);
		Engine.RunFrame(Player.PlayerProgram.FrameTime);
		Assert.Equal("Повторить", own.text);
		Assert.Equal("Try again", shared.text);
	}
}
