// Stand-in for the game's PHP server: the calls of the general forum (the players' board)
// (threads, their posts, reports and deletes; the stamp window's call). Seeded from Data/bbs.json.
// Its rules (bbs agreement, type 3) and the handle name are the title's calls (TitleApi.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// threads and posts of the board, newest thread first after each change
		public List<BbsThread> Threads { get; private set; }

		// threads a page (the client's ONE_PAGE_THREAD_COUNT) and posts a page (ONE_PAGE_ELEMENT_COUNT)
		private const int BbsPageCount = 20;
		// posts a thread may hold (the client's MAX_SUBMISSION_COUNT)
		private const int BbsMaxPosts = 1000;

		private void AddGeneralForumHandlers()
		{
			handlers["bbs/start_bbs.php"] = StartBbs;
			handlers["bbs/set_thread_bbs.php"] = SetThreadBbs;
			handlers["bbs/start_thread.php"] = StartThread;
			handlers["bbs/get_res.php"] = GetRes;
			handlers["bbs/set_res.php"] = SetRes;
			handlers["bbs/process_alert_res.php"] = ProcessAlertRes;
			handlers["bbs/process_delete_res.php"] = ProcessDeleteRes;
			handlers["default.php"] = DefaultCall;
		}

		//===============================================
		//	Threads
		//===============================================

		// page_no (1..), search_word (a part of the title, "" all)
		// -> total (number, threads found), thread_list [{thread_id, title, res-num (number, posts)}], 20 a page, newest first
		private JsonObject StartBbs(Request req)
		{
			string word = req["search_word"];
			List<BbsThread> found = Threads.Where(t => t.Title.Contains(word)).ToList();
			JsonObject answer = Ok();
			answer["total"] = found.Count;
			answer["thread_list"] = new JsonArray(Page(found, req["page_no"]).Select(t => (JsonNode)new JsonObject {
				["thread_id"] = t.ThreadId.ToString(), ["title"] = t.Title, ["res-num"] = t.Posts.Count,
			}).ToArray());
			return answer;
		}

		// thread_title, res_msg -> a new thread (first on the list) with the player's first post
		// empty title or post -> EN_106
		private JsonObject SetThreadBbs(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			if (req["thread_title"].Trim().Length == 0 || req["res_msg"].Trim().Length == 0) {
				return Error("EN_106");
			}
			var thread = new BbsThread { ThreadId = Threads.Select(t => t.ThreadId).DefaultIfEmpty(0).Max() + 1, Title = req["thread_title"], PlayerId = p.PlayerId };
			Threads.Insert(0, thread);
			AddPost(thread, p, req["res_msg"]);
			return Ok();
		}

		//===============================================
		//	Posts of a thread
		//===============================================

		// thread_id, page_no (1..; 0 is the first), search_word (optional, a part of the post)
		// -> thread_id, title, state ("1" the thread takes posts, "0" full), total (number, posts found),
		// res_list [{res_id, res_no, insert_date ("yyyy-MM-dd HH:mm:ss"), player_id, player_name, player_hash_id, comments}], 20 a page
		// unknown thread -> EN_003
		private JsonObject StartThread(Request req)
		{
			BbsThread thread = FindThread(req["thread_id"]);
			if (thread == null) {
				return Error("EN_003", null, "スレッドが存在しません。");
			}
			string word = req["search_word"];
			List<BbsPost> found = thread.Posts.Where(x => x.Comments.Contains(word)).ToList();
			JsonObject answer = Ok();
			answer["thread_id"] = thread.ThreadId.ToString();
			answer["title"] = thread.Title;
			answer["state"] = thread.Posts.Count < BbsMaxPosts ? "1" : "0";
			answer["total"] = found.Count;
			answer["res_list"] = new JsonArray(Page(found, req["page_no"]).Select(x => (JsonNode)PostData(x)).ToArray());
			return answer;
		}

		// thread_id, res_no -> res_data (the post, as in res_list); a post that is not there (deleted) -> no res_data
		private JsonObject GetRes(Request req)
		{
			BbsThread thread = FindThread(req["thread_id"]);
			if (thread == null) {
				return Error("EN_003", null, "スレッドが存在しません。");
			}
			JsonObject answer = Ok();
			BbsPost post = thread.Posts.FirstOrDefault(x => x.ResNo.ToString() == req["res_no"]);
			if (post != null) {
				answer["res_data"] = PostData(post);
			}
			return answer;
		}

		// thread_id, res_msg (a reply starts ">>no\n") -> the player's post at the end of the thread
		// empty -> EN_106, unknown thread -> EN_003, 1000 posts -> EN_003
		private JsonObject SetRes(Request req)
		{
			Player p = FindPlayer(req["player_id"]);
			if (p == null) {
				return Error("EN_018");
			}
			BbsThread thread = FindThread(req["thread_id"]);
			if (thread == null) {
				return Error("EN_003", null, "スレッドが存在しません。");
			}
			if (req["res_msg"].Trim().Length == 0) {
				return Error("EN_106");
			}
			if (thread.Posts.Count >= BbsMaxPosts) {
				return Error("EN_003", null, "このスレッドは最大投稿件数に達しています。");
			}
			AddPost(thread, p, req["res_msg"]);
			Threads.Remove(thread);
			Threads.Insert(0, thread);
			return Ok();
		}

		// res_id -> the report is kept on the post (the reporting player's id, once)
		// unknown post -> EN_003
		private JsonObject ProcessAlertRes(Request req)
		{
			BbsPost post = Threads.SelectMany(t => t.Posts).FirstOrDefault(x => x.ResId.ToString() == req["res_id"]);
			if (post == null) {
				return Error("EN_003", null, "投稿が存在しません。");
			}
			if (!post.Alerts.Contains(req["player_id"])) {
				post.Alerts.Add(req["player_id"]);
			}
			return Ok();
		}

		// res_id -> the player's own post is taken off its thread (the others keep their numbers)
		// unknown post, or another player's -> EN_003
		private JsonObject ProcessDeleteRes(Request req)
		{
			foreach (BbsThread thread in Threads) {
				BbsPost post = thread.Posts.FirstOrDefault(x => x.ResId.ToString() == req["res_id"]);
				if (post != null && post.PlayerId == req["player_id"]) {
					thread.Posts.Remove(post);
					return Ok();
				}
			}
			return Error("EN_003", null, "削除できる投稿がありません。");
		}

		// the stamp window's call (no fields) -> nothing more
		private JsonObject DefaultCall(Request req)
		{
			return Ok();
		}

		//===============================================
		//	Parts
		//===============================================

		private BbsThread FindThread(string threadId)
		{
			return Threads.FirstOrDefault(t => t.ThreadId.ToString() == threadId);
		}

		// page "1".. of 20 (0 or not a number: the first)
		private static IEnumerable<T> Page<T>(List<T> list, string pageNo)
		{
			int page;
			int.TryParse(pageNo, out page);
			return list.Skip((Math.Max(page, 1) - 1) * BbsPageCount).Take(BbsPageCount);
		}

		private void AddPost(BbsThread thread, Player p, string comments)
		{
			thread.Posts.Add(new BbsPost {
				ResId = Threads.SelectMany(t => t.Posts).Select(x => x.ResId).DefaultIfEmpty(0).Max() + 1,
				ResNo = thread.Posts.Select(x => x.ResNo).DefaultIfEmpty(0).Max() + 1,
				PlayerId = p.PlayerId,
				InsertDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
				Comments = comments,
			});
		}

		// a post as the client reads it; the name is the player's handle name now
		private JsonObject PostData(BbsPost post)
		{
			Player p = FindPlayer(post.PlayerId);
			string hash = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(post.PlayerId))).Substring(0, 8);
			return new JsonObject {
				["res_id"] = post.ResId.ToString(),
				["res_no"] = post.ResNo.ToString(),
				["insert_date"] = post.InsertDate,
				["player_id"] = post.PlayerId,
				["player_name"] = p != null ? p.Name : string.Empty,
				["player_hash_id"] = hash,
				["comments"] = post.Comments,
			};
		}
	}

	/// <summary>
	/// A thread of the board (Data/bbs.json)
	/// </summary>
	public class BbsThread
	{
		public int ThreadId { get; set; }
		public string Title { get; set; } = string.Empty;
		// the player who made it
		public string PlayerId { get; set; } = string.Empty;
		public List<BbsPost> Posts { get; set; } = new List<BbsPost>();
	}

	/// <summary>
	/// A post: ResId over the whole board, ResNo in its thread (from 1)
	/// </summary>
	public class BbsPost
	{
		public int ResId { get; set; }
		public int ResNo { get; set; }
		public string PlayerId { get; set; } = string.Empty;
		public string InsertDate { get; set; } = string.Empty;
		public string Comments { get; set; } = string.Empty;
		// players who reported it
		public List<string> Alerts { get; set; } = new List<string>();
	}
}
