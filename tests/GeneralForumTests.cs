// 全体掲示板: 利用規約、スレッド一覧、スレッドの書き込み、通報と削除、ハンドルネーム
using System.Linq;
using GameManager;
using GameServer;
using UnityEngine;
using Xunit;

public class GeneralForumTests : ServerTest
{
	/// <summary>
	/// Forum and Handle are path prefixes, with the trailing slash already included, for objects
	/// under each root.
	/// </summary>
	const string Forum = "Scene_GeneralForum/";
	const string Handle = "HandleNameSettingManagerScript/";

	// マイルームの掲示板ボタンから入った時と同じく掲示板を読み込む (規約は同意済みにしておける)
	Player LoadForum(string playerId = "100001", bool agreed = true) {
		Player p = server.FindPlayer(playerId);
		// Agreed["3"] = "1" is the same entry the first test sees the server store on agreeing to
		// the board rules.
		if (agreed) p.Agreed["3"] = "1";
		PlayerPrefs.SetString("UserId", playerId);
		// The forum scene is loaded directly, and UserId decides which player the client acts for.
		EngineHost.LoadFirstScene("Scene_GeneralForum");
		EngineHost.Run(1f);
		return p;
	}

	// 操作説明の OK でスレッド一覧へ
	Player OpenForum(string playerId = "100001") {
		Player p = LoadForum(playerId);
		// The guide's OK leads to the thread list. With no agreement stored, it opens the rules
		// window instead.
		Command("send Scene_GeneralForum OnClickButtonseNavigateGeneralFormOk");
		EngineHost.Run(1f);
		Assert.Empty(EngineHost.Exceptions);
		return p;
	}

	// 一覧の i 番目のスレッドを開く
	static void OpenThread(int i) {
		// Thread links are named ThreadLink-i by their index on the current page.
		Command("send " + Forum + "gridThreadList/ThreadLink-" + i + " OnClick");
		EngineHost.Run(1f);
	}

	static Transform Child(string path, int i) {
		// Rows are taken by child index, which is their order in the grid.
		return Program.Find(Forum + path).transform.GetChild(i);
	}

	static string[] Titles() {
		// Titles carry the post count in parentheses, as in はじめまして！(2).
		return Program.Find(Forum + "gridThreadList").transform.Cast<Transform>().Select(t => t.Find("Title").GetComponent<UILabel>().text).ToArray();
	}

	static string[] Posts() {
		// Each post row's text is read from the Comments field of its SubmissionDetailInfoScript.
		return Program.Find(Forum + "gridSubmissionList").transform.Cast<Transform>().Select(t => t.GetComponent<SubmissionDetailInfoScript>().Comments).ToArray();
	}

	// 書き込みのフッターのボタンを押す
	static void TapPostButton(int i, string button) {
		GameObject go = Child("gridSubmissionList", i).Find("Footer/" + button).gameObject;
		// Footer buttons belong to each row, so OnClick is sent to that button object directly and
		// not through a named command.
		go.SendMessage("OnClick");
		EngineHost.Run(0.5f);
	}

	// 初めては規約を出し、同意はサーバーに残って一覧が開く。次からは規約なしで一覧へ
	[Fact]
	public void FirstVisitShowsRulesAgreeingIsKeptAndLaterVisitsGoStraightIn() {
		OpenMyRoom();
		// OnClickAllBlog goes to the port scene first, and ChangeNextScene then moves on to the
		// forum.
		Command("send Scene_MyRoom OnClickAllBlog");
		EngineHost.Run(1f);
		Assert.Equal("Scene_GeneralForumPortLate", Application.loadedLevelName);
		Command("send SceneManagerScript ChangeNextScene Scene_GeneralForum");
		EngineHost.Run(1f);
		Command("send Scene_GeneralForum OnClickButtonseNavigateGeneralFormOk");
		EngineHost.Run(1f);
		Assert.True(Active(Forum + "windowUseAllAgreementBbs"));
		Assert.StartsWith("掲示板利用規約", Label(Forum + "uiLabelUseAllAgreementBbs"));
		Command("send Scene_GeneralForum OnClickButtonAgreementOk");
		EngineHost.Run(0.5f);
		// The agreement is on the server before the result OK is pressed.
		Assert.Equal("1", server.FindPlayer("100001").Agreed["3"]);
		Command("send Scene_GeneralForum OnClickButtonResultAgreementOk");
		EngineHost.Run(0.5f);
		Assert.False(Active(Forum + "windowUseAllAgreementBbs"));
		Assert.Equal(20, Titles().Length);

		// The log is cleared first, so the check below shows the second visit sent no
		// start_agreement request.
		server.RequestLog.Clear();
		OpenForum();
		Assert.DoesNotContain("regist/start_agreement.php EN_000", server.RequestLog);
		Assert.Equal("はじめまして！(2)", Titles()[0]);
	}

	// 一覧は20件ずつ (次へ・前へ・ページ番号)、検索で絞り込み、タイトルと最初の書き込みで新しいスレッドを立てる
	[Fact]
	public void ThreadListPagesSearchesAndCreatesThread() {
		OpenForum();
		Command("send " + Forum + "buttonPagingNext OnClick");
		EngineHost.Run(0.5f);
		// Twenty titles per page leave a single thread on page two.
		Assert.Equal(new[] { "雑談 その11(1)" }, Titles());
		// The page link labeled 2 opens the same one-thread page.
		Command("send " + Forum + "gridPagingThreadList/prefabButtonPageLink(Clone) OnClick");
		EngineHost.Run(0.5f);
		Assert.Equal("2", Label(Forum + "gridPagingThreadList/prefabButtonPageLink(Clone)/LinkNo"));
		Assert.Single(Titles());
		Command("send " + Forum + "buttonPagingPrev OnClick");
		EngineHost.Run(0.5f);
		Assert.Equal(20, Titles().Length);

		Command("send Scene_GeneralForum OnClickButtonStandNewThread");
		Command("type " + Forum + "uiInputTitleNewThread 新しいスレッド");
		Command("type " + Forum + "uiInputSubmitNewThread よろしく");
		Command("send Scene_GeneralForum OnClickButtonCreatelNewThread");
		EngineHost.Run(0.5f);
		Assert.True(Active(Forum + "windowResultCreateNewThread"));
		Command("send Scene_GeneralForum OnClickWindowResultCreateNewThreadOk");
		EngineHost.Run(0.5f);
		// The new thread goes to the top of the list with a count of 1, and on the server it is
		// Threads[0] with a single post.
		Assert.Equal("新しいスレッド(1)", Titles()[0]);
		Assert.Equal("よろしく", server.Threads[0].Posts.Single().Comments);

		Command("type " + Forum + "inputSearchWord 遙香");
		Command("send Scene_GeneralForum OnClickButtonSearchWord");
		EngineHost.Run(0.5f);
		// Only one thread matches 遙香. Its count of 21 also spans two pages of posts.
		Assert.Equal(new[] { "遙香ちゃんについて語ろう(21)" }, Titles());
	}

	// 2ページ目で検索しても結果の1ページ目から出す
	[Fact]
	public void SearchFromSecondPageStartsAtFirstPage() {
		OpenForum();
		Command("send " + Forum + "buttonPagingNext OnClick");
		EngineHost.Run(0.5f);
		Command("type " + Forum + "inputSearchWord 遙香");
		Command("send Scene_GeneralForum OnClickButtonSearchWord");
		EngineHost.Run(0.5f);
		// Search result page two would be empty, so a single title shows paging went back to page
		// one.
		Assert.Equal(new[] { "遙香ちゃんについて語ろう(21)" }, Titles());
	}

	// スレッドを開くと書き込みが20件ずつ並び、書き込み・返信はサーバーと一覧に増え、スタンプのウィンドウが開く
	[Fact]
	public void ThreadListsPostsInPagesAndTakesPostsRepliesAndStamps() {
		OpenForum();
		// Thread 1 on the first page is the 遙香 thread: 20 posts on page one, and the 21st on page
		// two.
		OpenThread(1);
		Assert.Equal("遙香ちゃんについて語ろう", Label(Forum + "uiLabelThreadTitle"));
		Assert.Equal(20, Posts().Length);
		// The footer shows the name, a newline, then the date and time.
		Assert.Equal("Haruka fan\n2016年12月09日 08:07:00", Child("gridSubmissionList", 0).Find("Footer/Info").GetComponent<UILabel>().text);
		Command("send " + Forum + "buttonPagingNext OnClick");
		EngineHost.Run(0.5f);
		Assert.Equal(new[] { "遙香ちゃんの好きなところ その21" }, Posts());

		Command("send Scene_GeneralForum Scene_GeralForumAllBbsThreadDetailScript.OnClickButtonAllBbsTop");
		EngineHost.Run(0.5f);
		// List index 0 is server.Threads[0], which starts with two posts, so the new post becomes
		// row 2.
		OpenThread(0);
		Command("send Scene_GeneralForum Scene_GeralForumAllBbsThreadDetailScript.OnClickButtonSubmission");
		Command("type " + Forum + "uiInputSubmission はじめて書きます");
		Command("send Scene_GeneralForum Scene_GeneralForumSubmissionScript.OnClickButtonSubmission");
		EngineHost.Run(0.5f);
		Assert.Equal("投稿に成功しました!", Label(Forum + "uiLabelResultMessageSubmission"));
		Command("send Scene_GeneralForum Scene_GeneralForumSubmissionScript.OnClickButtonResultSubmissionOk");
		EngineHost.Run(0.5f);
		Assert.Equal("はじめて書きます", Posts()[2]);

		TapPostButton(0, "ButtonReply");
		// Replying to row 0 prefills >>1. The server stores that header and the text joined by a
		// newline, as row 3.
		Assert.Equal(">>1\n", Label(Forum + "uiLabelSubmissionReplyHeader"));
		Command("type " + Forum + "uiInputSubmissionReply こちらこそ");
		Command("send Scene_GeneralForum Scene_GeneralForumSubmissionReplyScript.OnClickButtonSubmissionReply");
		EngineHost.Run(0.5f);
		Command("send Scene_GeneralForum Scene_GeneralForumSubmissionReplyScript.OnClickButtonResultSubmissionOk");
		EngineHost.Run(0.5f);
		Assert.Equal(">>1\nこちらこそ", server.Threads[0].Posts[3].Comments);
		Assert.Equal(">>1", Child("gridSubmissionList", 3).Find("GridSubmissionReplyNo").GetChild(0).GetComponent<UILabel>().text);

		Command("send Scene_GeneralForum Scene_GeneralForumSubmissionScript.OnClickStamp");
		EngineHost.Run(0.5f);
		Assert.True(Active(Forum + "windowStamp"));
		// The stamp window opens on the common tab.
		Assert.True(Program.Find(Forum + "toggleTabCommon").GetComponent<UIToggle>().value);
	}

	// 他人の書き込みは通報がサーバーに届き、自分の書き込みは削除でサーバーからも一覧からも消える
	[Fact]
	public void ReportSendsOthersPostAndDeleteRemovesOwnPost() {
		OpenForum();
		OpenThread(0);
		// Row 0 is another player's post, and the report info shows that poster and time.
		TapPostButton(0, "ButtonReport");
		Assert.Equal("Miyu fan\n2016年12月10日 21:00:00", Label(Forum + "labelReportInfo"));
		Command("send Scene_GeneralForum Scene_GeneralForumReportScript.OnClickButtonReport");
		EngineHost.Run(0.5f);
		// The reporting player's id, 100001, is recorded in the post's Alerts.
		Assert.Equal(new[] { "100001" }, server.Threads[0].Posts[0].Alerts);
		Command("send Scene_GeneralForum OnClickReportResultOk");
		EngineHost.Run(0.5f);

		// Row 1 is 100001's own post, a reply to post 1.
		TapPostButton(1, "ButtonDelete");
		Assert.Equal(">>1\nよろしくお願いします！", Label(Forum + "labelDeleteSubmission"));
		Command("send Scene_GeneralForum Scene_GeneralForumDeleteScript.OnClickButtonDelete");
		EngineHost.Run(0.5f);
		Command("send Scene_GeneralForum OnClickButtonDeleteResultOk");
		EngineHost.Run(0.5f);
		// After the delete, one post remains both on the server and in the list.
		Assert.Single(server.Threads[0].Posts);
		Assert.Equal(new[] { "はじめまして。美優ちゃん推しです。" }, Posts());
	}

	// i 番目のスレッドの最初の書き込みをブックマークして一覧に戻る
	static void Bookmark(int i) {
		OpenThread(i);
		// The popup menu's bookmark item is used before row 0's bookmark button is tapped.
		Command("send Scene_GeneralForum OnClickButtonPopUpMenuBookmark");
		EngineHost.Run(1f);
		TapPostButton(0, "ButtonBookmark");
		Command("send Scene_GeneralForum Scene_GeralForumAllBbsThreadDetailScript.OnClickButtonAllBbsTop");
		EngineHost.Run(0.5f);
	}

	// ブックマークはスレッドごとに区切って保存され、最初のスレッドをまたブックマークするとそれが最後に付く
	[Fact]
	public void BookmarkingTheFirstThreadAgainKeepsTheOthersApart() {
		const string Key = Scene_GeralForumAllBbsThreadDetailScript.KEY_BOOK_MARK_THREAD_ID;
		OpenForum();
		Bookmark(0);
		Bookmark(1);
		Bookmark(2);
		// The ids are stored comma-separated under one PlayerPrefs key, in the order they were
		// bookmarked.
		string[] ids = PlayerPrefs.GetString(Key).Split(',');
		Assert.Equal(3, ids.Length);
		Bookmark(0);
		// Bookmarking thread 0 again moves its id to the end. The other two keep their order and
		// stay separate entries.
		Assert.Equal(new[] { ids[1], ids[2], ids[0] }, PlayerPrefs.GetString(Key).Split(','));
	}

	// ハンドルネームの無いプレイヤーは書き込む前に聞かれる。空は断られ、決めた名前はサーバーに残り書き込みに出る
	[Fact]
	public void PlayerWithoutHandleNameSetsOneBeforeWriting() {
		Player p = server.FindPlayer("100002");
		// An empty name makes the handle window open on load, before the forum guide.
		p.Name = "";
		LoadForum("100002");
		Assert.True(Active(Handle + "windowCheckSettingHandleName"));
		Command("send HandleNameSettingManagerScript OnClickWindowCheckSettingHandleNameOk");
		// OK with nothing typed is refused with windowNotInputHandleName.
		Command("send HandleNameSettingManagerScript OnClickWindowInputHandleNameOk");
		Assert.True(Active(Handle + "windowNotInputHandleName"));
		Command("send HandleNameSettingManagerScript OnClickWindowNotInputHandleNameOk");
		Command("type " + Handle + "uiInputInputHandleName ミユ推し");
		Command("send HandleNameSettingManagerScript OnClickWindowInputHandleNameOk");
		Command("send HandleNameSettingManagerScript OnClickWindowCheckEntryHandleNameOk");
		EngineHost.Run(0.5f);
		Assert.True(Active(Handle + "windowResultEntryHandleName"));
		// The forum guide stays closed until the handle result's OK.
		Assert.False(Active(Forum + "windowUseNavigateGeneralForm"));
		Command("send HandleNameSettingManagerScript OnClickWindowResultEntryHandleNameOk");
		EngineHost.Run(0.5f);
		Assert.Equal("ミユ推し", p.Name);
		Assert.True(Active(Forum + "windowUseNavigateGeneralForm"));

		Command("send Scene_GeneralForum OnClickButtonseNavigateGeneralFormOk");
		EngineHost.Run(1f);
		OpenThread(0);
		// Row 0 of thread 0 is 100002's post, so its footer now starts with the new name.
		Assert.StartsWith("ミユ推し\n", Child("gridSubmissionList", 0).Find("Footer/Info").GetComponent<UILabel>().text);
	}

	// 名前を決めない・規約に同意しないとマイルームへ戻り、サーバーは変わらない
	[Fact]
	public void DecliningNameOrRulesGoesBackToMyRoom() {
		server.FindPlayer("100002").Name = "";
		LoadForum("100002");
		// Cancel goes to my room and leaves the server name empty.
		Command("send HandleNameSettingManagerScript OnClickWindowCheckSettingHandleNameCancel");
		EngineHost.Run(1f);
		Assert.Equal("Scene_MyRoom", Application.loadedLevelName);
		Assert.Equal("", server.FindPlayer("100002").Name);

		// With agreed false, key 3 is absent, so the rules window opens after the guide.
		Player p = LoadForum("100001", agreed: false);
		Command("send Scene_GeneralForum OnClickButtonseNavigateGeneralFormOk");
		EngineHost.Run(1f);
		Command("send Scene_GeneralForum OnClickUseAllAgreementBbsNotAgree");
		EngineHost.Run(1f);
		Assert.Equal("Scene_MyRoom", Application.loadedLevelName);
		Assert.False(p.Agreed.ContainsKey("3"));
	}

	// 未入力のスレッド・書き込みは送らずに未入力のウィンドウ。他人の書き込みの削除はサーバーが断り、書き込みは残る
	[Fact]
	public void EmptyInputIsNotSentAndOthersPostsCannotBeDeleted() {
		OpenForum();
		// With the log cleared, its staying empty shows the form that lacks a body was never sent.
		server.RequestLog.Clear();
		Command("send Scene_GeneralForum OnClickButtonStandNewThread");
		Command("type " + Forum + "uiInputTitleNewThread タイトルだけ");
		Command("send Scene_GeneralForum OnClickButtonCreatelNewThread");
		Assert.True(Active(Forum + "windowNotInputNewThread"));
		Assert.Equal("書き込みが未入力です!", Label(Forum + "uiLabelWindowNotInputNewThread"));
		Assert.Empty(server.RequestLog);

		OpenThread(0);
		Command("send Scene_GeneralForum Scene_GeralForumAllBbsThreadDetailScript.OnClickButtonSubmission");
		Command("send Scene_GeneralForum Scene_GeneralForumSubmissionScript.OnClickButtonSubmission");
		Assert.True(Active(Forum + "windowNotSubmission"));
		Assert.StartsWith("「投稿内容」が未入力です!", Label(Forum + "uiLabelNotSubmission"));

		TapPostButton(0, "ButtonDelete");
		Command("send Scene_GeneralForum Scene_GeneralForumDeleteScript.OnClickButtonDelete");
		EngineHost.Run(0.5f);
		// Deleting another player's post opens a system window. The thread keeps its two posts,
		// and no bbs/set request appears in the log.
		Assert.NotNull(SystemWindowTitle());
		Assert.Equal(2, server.Threads[0].Posts.Count);
		Assert.DoesNotContain(server.RequestLog, x => x.StartsWith("bbs/set"));
	}

	// 返信の番号リンクはその書き込みを出し、消えた書き込みなら「見つかりません」
	[Fact]
	public void ReplyNumberLinkShowsThePostOrNotFound() {
		OpenForum();
		OpenThread(0);
		// Row 1's first reply link points to post 1.
		Transform link = Child("gridSubmissionList", 1).Find("GridSubmissionReplyNo").GetChild(0);
		link.gameObject.SendMessage("OnClick");
		EngineHost.Run(0.5f);
		Assert.True(Active(Forum + "objWindowPopUpSubmissionNoReply"));
		Assert.Equal("はじめまして。美優ちゃん推しです。", Label(Forum + "objLabelSubmissionNoPopUpWindowReply"));

		// The post is removed on the server only. The same link, clicked again, then opens the
		// not-found window.
		server.Threads[0].Posts.RemoveAt(0);
		link.gameObject.SendMessage("OnClick");
		EngineHost.Run(0.5f);
		Assert.True(Active(Forum + "objWindowNotFoundSubmission"));
	}
}
