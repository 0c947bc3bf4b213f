// Stand-in for the game's notice web server: serves the notice list, article clicks and images.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public static class NoticeServer
{
	public static HttpListener Start(string prefix, string dataDir)
	{
		var listener = new HttpListener();
		listener.Prefixes.Add(prefix);
		listener.Start();
		string root = new Uri(prefix).AbsolutePath;
		var thread = new Thread(() =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = listener.GetContext();
				}
				catch (Exception)
				{
					break;
				}
				try
				{
					Serve(ctx, root, dataDir);
				}
				catch (Exception)
				{
				}
			}
		});
		thread.IsBackground = true;
		thread.Start();
		return listener;
	}

	static void Serve(HttpListenerContext ctx, string root, string dataDir)
	{
		var res = ctx.Response;
		string path = ctx.Request.Url.AbsolutePath;
		string rel = path.StartsWith(root) ? path.Substring(root.Length) : null;
		if (rel == "")
		{
			Send(res, 200, "application/json; charset=utf-8", File.ReadAllBytes(Path.Combine(dataDir, "notices.json")));
		}
		else if (rel == "article_click")
		{
			string link = ctx.Request.QueryString["link_url"];
			if (string.IsNullOrEmpty(link))
			{
				Send(res, 400, "text/plain", Encoding.UTF8.GetBytes("missing link_url"));
			}
			else
			{
				res.Redirect(link);
				res.Close();
			}
		}
		else if (rel != null && rel.StartsWith("images/") && File.Exists(Path.Combine(dataDir, "images", Path.GetFileName(rel))))
		{
			Send(res, 200, "image/png", File.ReadAllBytes(Path.Combine(dataDir, "images", Path.GetFileName(rel))));
		}
		else
		{
			Send(res, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
		}
	}

	static void Send(HttpListenerResponse res, int status, string type, byte[] body)
	{
		res.StatusCode = status;
		res.ContentType = type;
		res.ContentLength64 = body.Length;
		res.OutputStream.Write(body, 0, body.Length);
		res.Close();
	}

	public static void Main(string[] args)
	{
		string prefix = args.Length > 0 ? args[0] : "http://localhost:8765/";
		string dataDir = args.Length > 1 ? args[1] : Path.Combine(Directory.GetCurrentDirectory(), "data");
		if (!Directory.Exists(dataDir))
		{
			dataDir = Path.Combine(AppContext.BaseDirectory, "data");
		}
		Start(prefix, dataDir);
		Console.WriteLine("notice server on " + prefix);
		// Serves until the process is ended (Ctrl+C or a signal).
		Thread.Sleep(Timeout.Infinite);
	}
}
