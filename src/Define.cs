/// <summary>
/// Constants of the game: texts, addresses and ad placeholders.
/// </summary>
public class Define
{
	// Set by the start's --debug; shows the debug panels and keeps the start scene open.
	public static bool DEBUG_MODE = false;

	public const string APP_ID = "tapgame";
	public const string OS_NAME = "android";
	public const string BUNDLE_VERSION = "1.0.0";

	// The notice server on this machine (stubs/NoticeServer).
	public const string SERVER_NOTICE_ROOT_URL = "http://localhost:8765/";
	public const string STORE_URL = "market://details?id=tapgame";
	public const string REVIEW_URL = "market://details?id=tapgame&review=1";

	// 広告 (placeholders)
	public const string NEND_INT_API_KEY_1 = "nend_api_key_1";
	public const string NEND_INT_API_KEY_2 = "nend_api_key_2";
	public const string NEND_INT_SPOT_ID_1 = "nend_spot_1";
	public const string NEND_INT_SPOT_ID_2 = "nend_spot_2";
	public const string UNITYADS_ID_1 = "unityads_game_1";
	public const string UNITYADS_ID_2 = "unityads_game_2";

	// ダイアログ
	public const string DIALOG_SELECT_TEXT_1 = "好的";
	public const string DIALOG_SELECT_TEXT_2 = "以后再说";
	public const string DIALOG_SELECT_TEXT_3 = "不要";
	public const string REVIEW_DIALOG_TITLE = "请给我们评价";
	public const string REVIEW_DIALOG_BODY = "喜欢这个游戏的话，请写下评价吧！";

	// シェア ([p1] is the stage number)
	public const string SHARE_STAGE_LINE_TEXT = "我正在挑战第[p1]关！";
	public const string SHARE_STAGE_TWITTER_TEXT = "我正在挑战第[p1]关！ #tapgame";
	public const string SHARE_STAGECLEAR_LINE_TEXT = "我打倒了第[p1]关的头目！";
	public const string SHARE_STAGECLEAR_TWITTER_TEXT = "我打倒了第[p1]关的头目！ #tapgame";
	public const string SHARE_DIALOG_LINE_TEXT1 = "一起来玩这个点击游戏吧！";
	public const string SHARE_DIALOG_LINE_TEXT2 = "我越来越强了，一起来玩吧！";
	public const string SHARE_DIALOG_TWITTER_TEXT1 = "一起来玩这个点击游戏吧！ #tapgame";
	public const string SHARE_DIALOG_TWITTER_TEXT2 = "我越来越强了，一起来玩吧！ #tapgame";

	// 通知
	public const string FEVER_NOTICE_MESSAGE = "狂热槽已满！快来狂热吧！";
	public static string[] RETURN_NOTICE_MESSAGES = new string[]
	{
		"硬币已经堆积起来了！",
		"头目在等着你！",
		"今天也来点一点吧！",
	};
}
