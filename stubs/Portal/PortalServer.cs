// Stand-in for the game's portal server (the "portal.example" host in NetworkUtility's URL table): a plain HTTP server
// on 127.0.0.1 answering the endpoints NetworkUtility lists, in the shapes its ConvertResponseTo* methods parse, from
// what it was sent and what it holds (app "8", one trophy puzzle, one ad, one news item, and the scores, trophies and
// devices sent to it). The WWW stand-in sends every URL to http://PORTAL_HOST keeping path and query: routed by path.
//
// Path (TypeURL): request (JSON body, or query parameters) -> reply
//   /appi/env_switch.php (URL_LinkUrl) -> {"url":"https://portal.example"}
//   /appi/admob_info.php (URL_AdMob), /appi/game/admob_info_au.php (URL_AdMob_au)
//       -> {"list":[{"admob_id","admob_url","admob_image_url"}]}; the image is /appi/img/admob_1.png, a small PNG
//   /appi/game/news_info_detail.php (URL_NewsDetail): {"news_id"} -> {"title","body","url"}
//   /appi/trophy_puzzle_info.php (URL_TrophyInfo): {"appli_id"} -> {"appli_name","puzzle_list":[{"puzzle_id",
//       "puzzle_name","image_url","comp_flag","up_date":"yyyyMMddHHmmss","achieve_text_list":[{"achieve_text"}]}]}
//   /appi/trophy_puzzle_achieve_info.php (URL_TrophyAchieveInfo): {"appli_id"}
//       -> {"puzzle_list":[{"puzzle_id","achieve_id_list":[{"achieve_id","achieve_conf_flag"}]}]}
//   /appi/game/trophy_puzzle_achieve_regist.php (URL_TrophyAchieveRegist): {"appli_id","puzzle_id","list":[{"achieve_id"}]}
//       -> the achieve-info reply, now holding the sent ids
//   /appi/game/game_score_send.php (URL_GameScoreSend): {"appli_id","score"} -> {"result":1,"score","high_score"}
//   /appi/game/game_initiate.php (URL_GameInitiate): headers X-App-Id, X-Device-Id
//       -> {"regist_status" (1 once the device is known),"hash_id","serial_code_status":0}
//   /appi/game/dl_url.php (URL_StoreMyAppURL): {"appli_id"} -> {"dl_url"}
// appli_id comes from the body or the X-App-Id header, which must agree when both are sent.
// Not served (the game only hands them to Application.OpenURL): /terms/terms_list.php?id=26|15|27 (URL_UserPolicy,
// URL_UserPolicy2, URL_UserPolicy1_au, URL_UserPolicy2_au, URL_ActOnSpecCommTrans), /link_appli/link_appli_input.php
// (URL_InputCoordinationCode), and the market:// and faq URLs.
// Errors: an HTTP status, "400 Bad Request" for a malformed request, "404 Not Found" for an unknown path, app, puzzle
// or news: what WWW.error shows and NetworkUtility.ConvertErrorCode takes the number from. The body repeats it as
// {"error":"400 Bad Request: why"}. While Unavailable is set, everything answers "503 Service Unavailable".
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Portal
{
	public sealed class PortalServer : IDisposable
	{
		public const string AppId = "8";
		public const int PuzzleId = 1;
		public const int PuzzlePieces = 16;	// the game's trophies run from Trophy01 to Trophy16
		public const string Root = "https://portal.example";
		public const string AdUrl = "http://ad.example/app/1";
		public const string StoreUrl = "market://details?id=jp.co.cytalor.DORBEVAN0139";
		const string ImagePath = "/appi/img/admob_1.png";

		readonly HttpListener listener;
		readonly object gate = new object();
		readonly List<int> scores = new List<int>();
		readonly SortedSet<int> trophies = new SortedSet<int>();
		readonly Dictionary<string, string> hashes = new Dictionary<string, string>();	// X-Device-Id -> hash_id
		readonly byte[] image = MakePng(320, 50);
		DateTime trophyUpdate = DateTime.Now;

		public int Port { get; }
		public string Host { get { return "127.0.0.1:" + Port; } }
		string ImageUrl { get { return "http://" + Host + ImagePath; } }
		/// <summary>While true, every request answers 503 Service Unavailable.</summary>
		public bool Unavailable { get; set; }
		public IReadOnlyList<int> Scores { get { lock (gate) return scores.ToArray(); } }
		/// <summary>The achieve_ids registered on the puzzle, ascending.</summary>
		public IReadOnlyList<int> Trophies { get { lock (gate) return trophies.ToArray(); } }

		PortalServer(HttpListener listener, int port)
		{
			this.listener = listener;
			Port = port;
			Task.Run(Loop);
		}

		public static PortalServer Start(int port)
		{
			for (int attempt = 0; ; attempt++)
			{
				int p = port != 0 ? port : FreePort();
				HttpListener l = new HttpListener();
				l.Prefixes.Add("http://127.0.0.1:" + p + "/");
				try { l.Start(); return new PortalServer(l, p); }
				catch (HttpListenerException) when (port == 0 && attempt < 5) { l.Close(); }
			}
		}

		public void Dispose() { listener.Close(); }

		static int FreePort()
		{
			TcpListener t = new TcpListener(IPAddress.Loopback, 0);
			t.Start();
			int p = ((IPEndPoint)t.LocalEndpoint).Port;
			t.Stop();
			return p;
		}

		async Task Loop()
		{
			try { while (true) { HttpListenerContext ctx = await listener.GetContextAsync(); _ = Task.Run(() => Handle(ctx)); } }
			catch (Exception) { }	// stopped by Dispose
		}

		sealed class PortalError : Exception
		{
			public readonly int Status;
			public PortalError(int status, string why) : base(why) { Status = status; }
		}
		static PortalError Bad(string why) { return new PortalError(400, why); }

		void Handle(HttpListenerContext ctx)
		{
			HttpListenerResponse res = ctx.Response;
			res.ContentType = "application/json; charset=utf-8";
			byte[] body;
			try
			{
				if (Unavailable) throw new PortalError(503, "the portal is under maintenance");
				string path = ctx.Request.Url.AbsolutePath;
				if (path == ImagePath)
				{
					res.ContentType = "image/png";
					body = image;
				}
				else
				{
					JsonObject args = ReadArgs(ctx.Request), reply;
					lock (gate) reply = Answer(path, args, ctx.Request);
					body = Encoding.UTF8.GetBytes(reply.ToJsonString());
				}
			}
			catch (Exception e)	// PortalError, or a broken request
			{
				res.StatusCode = e is PortalError pe ? pe.Status : 500;
				string line = res.StatusCode + " " + res.StatusDescription + ": " + e.Message;
				body = Encoding.UTF8.GetBytes(new JsonObject { ["error"] = line }.ToJsonString());
			}
			try
			{
				res.ContentLength64 = body.Length;
				res.OutputStream.Write(body, 0, body.Length);
				res.Close();
			}
			catch (Exception) { res.Abort(); }	// the client went away
		}

		// The fields of a JSON object body (sent as text/plain, as NetworkUtility's headers say), and query parameters.
		static JsonObject ReadArgs(HttpListenerRequest req)
		{
			string text;
			using (StreamReader r = new StreamReader(req.InputStream, Encoding.UTF8)) text = r.ReadToEnd();
			JsonNode root = null;
			bool empty = text.Trim().Length == 0;
			if (!empty) try { root = JsonNode.Parse(text); } catch (JsonException) { throw Bad("the body is not JSON"); }
			JsonObject args = empty ? new JsonObject() : root as JsonObject ?? throw Bad("the body is not a JSON object");
			foreach (string k in req.QueryString.AllKeys)
				if (k != null && !args.ContainsKey(k)) args[k] = req.QueryString[k];
			return args;
		}

		// A whole number, sent as a number or as a string of digits (NetworkUtility's parsers take either).
		static int Int(JsonObject o, string key)
		{
			if (o[key] is JsonValue v && (v.TryGetValue(out int i) || v.TryGetValue(out string s) && int.TryParse(s, out i)))
				return i;
			throw Bad(key + " is missing or not a whole number");
		}

		static void CheckApp(JsonObject args, HttpListenerRequest req)
		{
			string header = req.Headers["X-App-Id"];
			string id = args.ContainsKey("appli_id") ? Int(args, "appli_id").ToString() : header;
			if (id == null) throw Bad("appli_id is missing");
			if (header != null && header != id) throw Bad("appli_id " + id + " differs from X-App-Id " + header);
			if (id != AppId) throw new PortalError(404, "no appli " + id);
		}

		JsonObject Answer(string path, JsonObject args, HttpListenerRequest req)
		{
			switch (path)
			{
			case "/appi/env_switch.php":
				return new JsonObject { ["url"] = Root };
			case "/appi/admob_info.php":
			case "/appi/game/admob_info_au.php":
				return new JsonObject { ["list"] = new JsonArray(new JsonObject {
					["admob_id"] = 1, ["admob_url"] = AdUrl, ["admob_image_url"] = ImageUrl }) };
			case "/appi/game/news_info_detail.php":
				if (Int(args, "news_id") != 1) throw new PortalError(404, "no news " + Int(args, "news_id"));
				return new JsonObject { ["title"] = "News 1", ["body"] = "The portal stand-in is running.", ["url"] = Root + "/" };
			case "/appi/trophy_puzzle_info.php":
				CheckApp(args, req);
				JsonArray texts = new JsonArray();
				foreach (int id in trophies) texts.Add(new JsonObject { ["achieve_text"] = "Trophy" + id.ToString("00") });
				return new JsonObject { ["appli_name"] = "appli " + AppId, ["puzzle_list"] = new JsonArray(new JsonObject {
					["puzzle_id"] = PuzzleId, ["puzzle_name"] = "Puzzle " + PuzzleId,
					["image_url"] = ImageUrl, ["comp_flag"] = trophies.Count >= PuzzlePieces ? 1 : 0,
					// a string: NetworkUtility casts a number to int, which a 14-digit date overflows
					["up_date"] = trophyUpdate.ToString("yyyyMMddHHmmss"), ["achieve_text_list"] = texts }) };
			case "/appi/trophy_puzzle_achieve_info.php":
				CheckApp(args, req);
				return AchieveInfo();
			case "/appi/game/trophy_puzzle_achieve_regist.php":
				CheckApp(args, req);
				int puzzle = Int(args, "puzzle_id");
				if (puzzle != PuzzleId) throw new PortalError(404, "no puzzle " + puzzle);
				if (!(args["list"] is JsonArray list) || list.Count == 0) throw Bad("list is missing or empty");
				List<int> sent = list.Select(n => n is JsonObject a ? Int(a, "achieve_id") : throw Bad("a list entry is not an object")).ToList();
				trophies.UnionWith(sent);
				trophyUpdate = DateTime.Now;
				return AchieveInfo();
			case "/appi/game/game_score_send.php":
				CheckApp(args, req);
				int score = Int(args, "score");
				if (score < 0) throw Bad("score is below zero");
				scores.Add(score);
				return new JsonObject { ["result"] = 1, ["score"] = score, ["high_score"] = scores.Max() };
			case "/appi/game/game_initiate.php":
				CheckApp(args, req);
				string device = req.Headers["X-Device-Id"] ?? string.Empty;
				bool known = hashes.TryGetValue(device, out string hash);
				if (!known) hashes[device] = hash = Guid.NewGuid().ToString("N");
				return new JsonObject { ["regist_status"] = known ? 1 : 0, ["hash_id"] = hash, ["serial_code_status"] = 0 };
			case "/appi/game/dl_url.php":
				CheckApp(args, req);
				return new JsonObject { ["dl_url"] = StoreUrl };
			}
			throw new PortalError(404, "no endpoint " + path);
		}

		// achieve_conf_flag 0: registered here, not yet looked at on the portal.
		JsonObject AchieveInfo()
		{
			JsonArray ids = new JsonArray();
			foreach (int id in trophies) ids.Add(new JsonObject { ["achieve_id"] = id, ["achieve_conf_flag"] = 0 });
			return new JsonObject { ["puzzle_list"] = new JsonArray(new JsonObject {
				["puzzle_id"] = PuzzleId, ["achieve_id_list"] = ids }) };
		}

		// A black 8-bit greyscale PNG of a banner's size, a few hundred bytes; its pixel rows (filter byte 0, then
		// the pixels) are all zeros.
		static byte[] MakePng(int w, int h)
		{
			MemoryStream z = new MemoryStream(), png = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(new byte[(w + 1) * h]);
			byte[] ihdr = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(0), w);
			BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), h);
			ihdr[8] = 8;	// 8 bits, colour type 0 (greyscale)
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// length, type, data, then the CRC-32 of type and data
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] chunk = new byte[12 + data.Length];
			BinaryPrimitives.WriteInt32BigEndian(chunk, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
			data.CopyTo(chunk, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= chunk[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			BinaryPrimitives.WriteUInt32BigEndian(chunk.AsSpan(8 + data.Length), ~crc);
			s.Write(chunk);
		}
	}
}
