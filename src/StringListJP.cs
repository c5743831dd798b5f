/*
 * Fills the StringListBase text table with fixed strings, one overriding property per entry. Most
 * entries are Simplified Chinese text, and a few dialog and toast entries are Japanese. Every
 * getter returns a literal, so nothing depends on state or call order.
 */
using UnityEngine;


public class StringListJP : StringListBase
{
	/// <summary>
	/// A display string reading approximately 1.37 GB.
	/// </summary>
	public override string DOWNLOAD_SIZE { get{ return "约1.37GB"; } }

	public override string EULA_INFO_01 { get{ return "游玩本游戏需要同意用户同意@n《最终用户许可协议》"; } }
	/// <summary>
	/// Says the EULA and privacy agreement can be viewed at any time from the title screen.
	/// </summary>
	public override string EULA_INFO_02 { get{ return "※可随时到标题界面确定EULA及隐私协议"; } }
	public override string EULA_TITLE { get{ return "EULA及隐私协议"; } }
	public override string EULA_SUBMIT { get{ return "同意"; } }
	public override string EULA_CANCEL { get{ return "不同意"; } }

	/// <summary>
	/// Label for starting the game.
	/// </summary>
	public override string INDEX_START { get{ return "开始"; } }

	/// <summary>
	/// Suffixes added to save entries: data made after using debug features, data made after
	/// skipping choices, and data from another language. The last one uses ASCII parentheses, while
	/// the first two use full-width ones.
	/// </summary>
	public override string SAVE_SKIP_MESSAGE_DEBUG { get { return "（使用Debug功能后的数据）"; } }
	public override string SAVE_SKIP_MESSAGE { get { return "（跳过选项后的数据）"; } }
	public override string SAVE_DIFFERENT_LANGUAGE_MESSAGE { get{ return "(其它语言的存档数据)"; } }
	public override string WORD_NO_FILTER { get { return "不过滤"; } }
	/// <summary>
	/// Sound page labels: BGM, sound effect and voice volume, per-character voice, a change-all
	/// entry, and the BGM/SE volume while a voice plays.
	/// </summary>
	public override string OPTION_SOUND { get { return "声音"; } }
	public override string OPTION_SOUND_BGM { get { return "背景音乐音量"; } }
	public override string OPTION_SOUND_SE { get { return "效果音音量"; } }
	public override string OPTION_SOUND_VOICE { get { return "语音音量"; } }
	public override string OPTION_SOUND_IN_VOICE { get { return "语音播放时的BGM/SE音量"; } }
	public override string OPTION_SOUND_CHARACTER { get { return "角色语音"; } }
	public override string OPTION_SOUND_CHARACTER_ALL { get { return "整体变更"; } }
	/// <summary>
	/// Text page labels: display speed, auto-play speed, skipping, page turning during voice
	/// playback, and behaviour of input during auto-play.
	/// </summary>
	public override string OPTION_SYSTEM_TEXT { get { return "文本"; } }
	public override string OPTION_SYSTEM_TEXT_SPEED { get { return "文本显示速度"; } }
	public override string OPTION_SYSTEM_TEXT_AUTO { get { return "文本自动播放速度"; } }
	public override string OPTION_SYSTEM_TEXT_SKIP { get { return "文本跳过"; } }
	public override string OPTION_SYSTEM_TEXT_TYPE1 { get { return "语音播放时翻页"; } }
	public override string OPTION_SYSTEM_TEXT_TYPE2 { get { return "文本自动播放时操作"; } }
	/// <summary>
	/// Display page labels. VIEW_OUTLINE reads "font type" and pairs with the outline and shadow
	/// choices further down.
	/// </summary>
	public override string OPTION_SYSTEM_VIEW { get { return "显示"; } }
	public override string OPTION_SYSTEM_VIEW_TEXTBOX { get { return "文本框透明度"; } }
	public override string OPTION_SYSTEM_VIEW_OUTLINE { get { return "字体类型"; } }
	public override string OPTION_SYSTEM_VIEW_HIDE_BUTTON { get { return "隐藏按钮"; } }
	public override string OPTION_SYSTEM_VIEW_KEYASSIGN { get { return "对应按键显示"; } }
	public override string OPTION_SYSTEM_VIEW_LANGUAGE { get { return "语言设置"; } }
	public override string OPTION_SYSTEM_VIEW_FULLSCREEN { get { return "窗口显示"; } }
	public override string OPTION_SYSTEM_VIEW_RESOLUTION { get { return "分辨率"; } }
	/// <summary>
	/// General page labels: direction key function switching, save data initialisation, forced
	/// unlock and reset to defaults.
	/// </summary>
	public override string OPTION_SYSTEM_GENERAL { get { return "整体"; } }
	public override string OPTION_SYSTEM_BUTTON_TYPE { get { return "方向键功能切换"; } }
	public override string OPTION_SYSTEM_DELETE { get { return "存档数据初始化"; } }
	public override string OPTION_SYSTEM_UNLOCK { get { return "强制解锁"; } }
	public override string OPTION_SYSTEM_RESET { get { return "重置为初始设置"; } }
	/// <summary>
	/// Warns that forced unlock is meant only for abnormal cases such as lost data.
	/// </summary>
	public override string OPTION_POPUP_UNLOCK { get { return "请仅在数据消失等异常情况下使用"; } }
	/// <summary>
	/// Volume end labels: "big" at the top and "none" at the bottom.
	/// </summary>
	public override string OPTION_ELEMENT_VOLUME_BIG { get { return "大"; } }
	public override string OPTION_ELEMENT_VOLUME_SMALL { get { return "无"; } }
	/// <summary>
	/// Each IN_VOICE_N label reads as a reduction of 100−N percent, using a full-width percent
	/// sign. For example, IN_VOICE_70 reads "reduce (30%)", and IN_VOICE_100 means no automatic
	/// adjustment.
	/// </summary>
	public override string OPTION_ELEMENT_IN_VOICE_100 { get { return "不自动调整"; } }
	public override string OPTION_ELEMENT_IN_VOICE_90 { get { return "降低(10％)"; } }
	public override string OPTION_ELEMENT_IN_VOICE_80 { get { return "降低(20％)"; } }
	public override string OPTION_ELEMENT_IN_VOICE_70 { get { return "降低(30％)"; } }
	public override string OPTION_ELEMENT_IN_VOICE_60 { get { return "降低(40％)"; } }
	public override string OPTION_ELEMENT_IN_VOICE_50 { get { return "降低(50％)"; } }
	public override string OPTION_ELEMENT_IN_VOICE_40 { get { return "降低(60％)"; } }
	public override string OPTION_ELEMENT_IN_VOICE_30 { get { return "降低(70％)"; } }
	public override string OPTION_ELEMENT_IN_VOICE_20 { get { return "降低(80％)"; } }
	public override string OPTION_ELEMENT_IN_VOICE_10 { get { return "降低(90％)"; } }
	/// <summary>
	/// Speed ends read fast and slow. Skip choices are everything or already-read text only.
	/// </summary>
	public override string OPTION_ELEMENT_FAST { get { return "快"; } }
	public override string OPTION_ELEMENT_SLOW { get { return "慢"; } }
	public override string OPTION_ELEMENT_SKIP_ALL { get { return "所有"; } }
	public override string OPTION_ELEMENT_SKIP_DEFAULT { get { return "仅已读"; } }
	/// <summary>
	/// The TYPE1 choices keep or stop playback. The TYPE2 choices cancel outright or show only the
	/// text.
	/// </summary>
	public override string OPTION_ELEMENT_TEXT_TYPE1_KEEP { get { return "继续播放"; } }
	public override string OPTION_ELEMENT_TEXT_TYPE1_STOP { get { return "停止播放"; } }
	public override string OPTION_ELEMENT_TEXT_TYPE2_CANCEL { get { return "直接取消"; } }
	public override string OPTION_ELEMENT_TEXT_TYPE2_KEEP { get { return "仅显示文字"; } }
	/// <summary>
	/// Text box transparency ends read light and dark. The font type choices are outline and
	/// shadow.
	/// </summary>
	public override string OPTION_ELEMENT_THIN { get { return "浅"; } }
	public override string OPTION_ELEMENT_DARK { get { return "深"; } }
	public override string OPTION_ELEMENT_OUTLINE { get { return "描边"; } }
	public override string OPTION_ELEMENT_SHADOW { get { return "阴影"; } }
	/// <summary>
	/// ON, OFF and ABXY stay in Latin letters, while the alternate button layout is written as
	/// up/down/left/right.
	/// </summary>
	public override string OPTION_ELEMENT_ON { get { return "ON"; } }
	public override string OPTION_ELEMENT_OFF { get { return "OFF"; } }
	public override string OPTION_ELEMENT_BUTTON_TYPE_A { get { return "ABXY"; } }
	public override string OPTION_ELEMENT_BUTTON_TYPE_B { get { return "上下左右"; } }
	public override string OPTION_ELEMENT_SUBMIT { get { return "执行"; } }
	/// <summary>
	/// Language names: Japanese, English and Simplified Chinese.
	/// </summary>
	public override string OPTION_ELEMENT_LANGUAGE_JAPANESE { get { return "日语"; } }
	public override string OPTION_ELEMENT_LANGUAGE_ENGLISH { get { return "英语"; } }
	public override string OPTION_ELEMENT_LANGUAGE_CHINESE_S { get { return "简体中文"; } }
	public override string OPTION_ELEMENT_FULLSCREEN { get { return "全屏"; } }
	public override string OPTION_ELEMENT_WINDOW { get { return "窗口"; } }
	/// <summary>
	/// Window sizes use the ✕ symbol rather than the letter x. The resolution choices are short
	/// Latin labels.
	/// </summary>
	public override string OPTION_ELEMENT_WINDOW_4K { get { return "3840✕2160"; } }
	public override string OPTION_ELEMENT_WINDOW_FHD { get { return "1920✕1080"; } }
	public override string OPTION_ELEMENT_WINDOW_HD { get { return "1280✕720"; } }
	public override string OPTION_ELEMENT_RESOLUTION_4K { get { return "4K"; } }
	public override string OPTION_ELEMENT_RESOLUTION_FHD { get { return "FHD"; } }

	/// <summary>
	/// Music player guide labels: pause, stop, switch play mode, previous track and next track.
	/// </summary>
	public override string OPTION_MUSIC_GUIDE_SUBMIT { get{ return "暂停播放"; } }
	public override string OPTION_MUSIC_GUIDE_CANCEL { get{ return ""; } }
	public override string OPTION_MUSIC_GUIDE_MENU { get{ return "停止播放"; } }
	public override string OPTION_MUSIC_GUIDE_OPTION { get{ return "切换播放方式"; } }
	public override string OPTION_MUSIC_GUIDE_L1 { get{ return "前一首"; } }
	public override string OPTION_MUSIC_GUIDE_R1 { get{ return "下一首"; } }

	public override string DIALOG_BILLING { get { return "ご利用ありがとうございます。@n以降の物語は続きの章購入後に@nプレイすることができます。@n購入画面に遷移しますか？"; } }
	/// <summary>
	/// Says broken system files force the game to be initialised and points to forced unlock for
	/// restoring progress.
	/// </summary>
	public override string DIALOG_PS_BROKEN_SAVEDATA { get{ return "因系统文件损坏，游戏将被初始化。若希望解决游戏进度复原问题，请使用“强制解锁”功能。"; } }
	public override string DIALOG_WORD_ALREADY_READ { get { return "即将设定为全部已读，可以吗？"; } }
	public override string DIALOG_RETURN_TITLE { get { return "是否返回标题？"; } }
	public override string DIALOG_QUIT_GAME { get { return "是否结束游戏？"; } }
	public override string DIALOG_OPEN_REVIEW_API { get { return "レビューAPI起動"; } }
	public override string DIALOG_OPEN_REVIEW { get { return "レビューを書く@n@nマーケットでレビューを書いてみませんか？@nお寄せ頂いたご意見や感想は@nより良い作品を作るのにとても役立ちます！"; } }
	/// <summary>
	/// Contains a \n, so the question shows on two lines.
	/// </summary>
	public override string DIALOG_JUMP_NEXT { get { return "是否跳转到下一选项\n或下一章开头？"; } }
	public override string DIALOG_SAVE_CREATE { get { return "是否写入数据？"; } }
	public override string DIALOG_SAVE_OVERWRITE { get { return "是否覆盖存档？"; } }
	public override string DIALOG_LOAD { get { return "是否读取存档？"; } }
	/// <summary>
	/// Warns that both save data and settings will be initialised.
	/// </summary>
	public override string DIALOG_SAVE_DELETE { get { return "即将初始化存档数据及设置，\n可以吗？"; } }
	public override string DIALOG_OPTION_RESET { get{ return "即将更改为默认设置，\n可以吗？"; } }
	/// <summary>
	/// A Japanese multi-paragraph note describing the Append content as full-screen text without
	/// sound or voice. \n\n marks each paragraph break.
	/// </summary>
	public override string DIALOG_APPEND_INFO { get { return "「Append」は、コミックマーケット101で頒布された冊子に掲載された\n小説「うつろい-Reconciliation-」を基に構成されております。\n\n本編で「夜」が明けた後、光とリルゥが引っ越しをするまでの\n１年間のエピソードが描かれております。\n\n本編とは異なり、テキストを全画面に表示する形式としており、\nサウンドやボイスは含まれておりません。\n\n本編との仕様の違いに戸惑いが生じるかも知れませんが、\n電子書籍のイメージとしてご利用いただけたら幸いです。"; } }
	/// <summary>
	/// A Japanese sign-in failure message asking the player to check the network connection and
	/// saying the A button retries.
	/// </summary>
	public override string DIALOG_XBOX_SIGNINERROR { get{ return "Xbox ネットワーク へのサインインに失敗しました。\nネットワーク接続を確認してください。\n\n※Aボタンを押すと、再度サインインを試みます。"; } }
	/// <summary>
	/// Both language and resolution changes say a restart is needed and ask for confirmation.
	/// </summary>
	public override string DIALOG_SWITCH_LANGUAGE { get{ return "因更改语言设定，\n需要重新启动游戏。\n可以吗？"; } }
	public override string DIALOG_SWITCH_RESOLUTION { get{ return "因更改分辨率，\n需要重新启动游戏。\n可以吗？"; } }

	/// <summary>
	/// Every confirming action shares the same "confirm" label. Only cancel, OK and sign-in differ.
	/// </summary>
	public override string DIALOG_BUTTON_LOAD { get { return "确认"; } }
	public override string DIALOG_BUTTON_OVERWRITE { get { return "确认"; } }
	public override string DIALOG_BUTTON_JUMP { get { return "确认"; } }
	public override string DIALOG_BUTTON_RETURN_TITLE { get { return "确认"; } }
	public override string DIALOG_BUTTON_DELETE { get { return "确认"; } }
	public override string DIALOG_BUTTON_CANCEL { get { return "取消"; } }
	public override string DIALOG_BUTTON_SUBMIT { get { return "确认"; } }
	public override string DIALOG_BUTTON_OK { get { return "OK"; } }
	public override string DIALOG_BUTTON_SIGNIN { get{ return "登入"; } }

	/// <summary>
	/// Short confirmations shown after marking everything read, saving, loading, initialising and
	/// resetting settings.
	/// </summary>
	public override string TOAST_WORD_ALREADY_READ { get { return "已全部设置为已读"; } }
	public override string TOAST_SAVE { get { return "已保存"; } }
	public override string TOAST_LOAD { get { return "已读取"; } }
	public override string TOAST_SAVE_DELETE { get { return "已初始化"; } }
	/// <summary>
	/// Japanese text saying purchase information was restored.
	/// </summary>
	public override string TOAST_RESTORE { get { return "購入情報を復元しました"; } }
	public override string TOAST_OPTION_RESET { get{ return "已恢复为默认设置"; } }
}
