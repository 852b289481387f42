/// <summary>
/// HTTPAccessType.cs
/// APIの種類 (defineManagerScript.HTTPAccessPath と同じ並び)
/// </summary>
namespace GameManager
{
	/// <summary>
	/// Each member's value, counted from 0 in declaration order, is the index of its path in
	/// HTTPAccessPath. Adding or moving a member without the same change to the array shifts every
	/// later request to the wrong script. For example, StartItem is 13, and HTTPAccessPath[13] is
	/// item/start_item.php.
	/// </summary>
	public enum HTTPAccessType
	{
		//タイトル
		CheckAppState,
		StartTitle,
		CheckLogin,
		CheckAgreement,
		StartAgreement,
		SetAgreement,
		CheckPlayer,
		SetNewplayer,
		ProcessChangePlayer,
		//設定
		StartConfig,
		SetPlayernameConfig,
		SetScenarioConfig,
		SetCosplayConfig,
		//アイテム
		StartItem,
		ProcessItem,
		StartItemShop,
		ProcessItemShop,
		//ショップ
		StartShop,
		ProcessShop,
		StartCoinShop,
		//タッチモード
		StartTouchMode,
		ProcessTouchMode,
		EndTouchMode,
		StartCampaignTouch,
		ProcessCampaignTouch,
		EndCampaignTouch,
		StartCampaignMove,
		//記憶の回廊
		StartScenarioHistory,
		EndScenarioHistory,
		StartCgHistory,
		EndCgHistory,
		StartBgmHistory,
		EndBgmHistory,
		//掲示板
		SetThreadBbs,
		/// <summary>
		/// Max is 34, the number of entries in HTTPAccessPath, so it serves as a count. Used as an
		/// index, it would fall past the end of the array and throw IndexOutOfRangeException.
		/// </summary>
		Max,
	}

	public static partial class defineManagerScript
	{
		//APIのパス (HTTPAccessType の並び)
		public static readonly string[] HTTPAccessPath = {
			"general/check_app_state.php",
			"title/start_title.php",
			"title/check_login.php",
			"general/check_agreement.php",
			"regist/start_agreement.php",
			"regist/set_agreement.php",
			"regist/check_player.php",
			"regist/set_newplayer.php",
			"regist/process_change_player.php",
			"config/start_config.php",
			"config/set_playername_config.php",
			"config/set_scenario_config.php",
			"config/set_cosplay_config.php",
			"item/start_item.php",
			"item/process_item.php",
			"item/start_itemshop.php",
			"item/process_itemshop.php",
			"shop/start_shop.php",
			"shop/process_shop.php",
			"shop/start_coinshop.php",
			"touch/start_touchmode.php",
			"touch/process_touchmode.php",
			"touch/end_touchmode.php",
			"campaign/start_campaign_touch.php",
			"campaign/process_campaign_touch.php",
			"campaign/end_campaign_touch.php",
			"campaign/start_campaign_move.php",
			"history/start_scenario_history.php",
			"history/end_scenario_history.php",
			"history/start_cg_history.php",
			"history/end_cg_history.php",
			"history/start_bgm_history.php",
			"history/end_bgm_history.php",
			"bbs/set_thread_bbs.php",
		};
	}
}
