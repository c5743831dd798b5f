/// <summary>
/// Declares the contract for a language-specific table of UI text, with each abstract read-only
/// string property holding one message. The properties are grouped by screen: EULA, index, save and
/// load, config, option elements, operation guide, dialogs and toasts. A concrete subclass must
/// supply every value, so adding a property here means implementing it in each subclass. Localize
/// keeps one instance, a StringListJP, and exposes it as StringData; for example, ScriptMes returns
/// SAVE_DIFFERENT_LANGUAGE_MESSAGE when a message's language tag does not match the current
/// language.
/// </summary>
abstract public class StringListBase
{
	//=======================================================================
	// EULA画面
	//=======================================================================

	//Y=254 ダウンロードサイズ
	abstract public string DOWNLOAD_SIZE { get; }

	//Y=590
	abstract public string EULA_INFO_01 { get; }

	//Y=623
	abstract public string EULA_INFO_02 { get; }

	//Y=565 タイトル
	abstract public string EULA_TITLE { get; }

	//Y=896 リンクの文字
	abstract public string EULA_SUBMIT { get; }

	//Y=971
	abstract public string EULA_CANCEL { get; }

	//=======================================================================
	// インデックス画面
	//=======================================================================

	// Y=860
	abstract public string INDEX_START { get; }


	//=======================================================================
	// システムポップアップ
	//=======================================================================


	//=======================================================================
	// セーブ・ロード（分岐）
	//=======================================================================

	// セーブをスキップします(デバッグ用)
	abstract public string SAVE_SKIP_MESSAGE_DEBUG { get; }

	// セーブを失敗させます
	abstract public string SAVE_SKIP_MESSAGE { get; }

	// 違う言語でプレイしたセーブデータはロードできません、の文章
	abstract public string SAVE_DIFFERENT_LANGUAGE_MESSAGE { get; }


	//=======================================================================
	// コンフィグ画面
	//=======================================================================
	// 語を不適切な表現/放送禁止語のフィルターから無効にする
	abstract public string WORD_NO_FILTER { get; }

	// 音声
	abstract public string OPTION_SOUND { get; }

	// 音楽(BGM)の音量
	abstract public string OPTION_SOUND_BGM { get; }

	// 音声（効果音）の音量
	abstract public string OPTION_SOUND_SE { get; }

	// 音声（システム系）の音量
	abstract public string OPTION_SOUND_VOICE { get; }

	// 音声（ゲーム内音声）の音量
	abstract public string OPTION_SOUND_IN_VOICE { get; }

	// 音声（キャラクター）の音量
	abstract public string OPTION_SOUND_CHARACTER { get; }

	// ・指定のキャラクター
	abstract public string OPTION_SOUND_CHARACTER_ALL { get; }

	// テキスト
	abstract public string OPTION_SYSTEM_TEXT { get; }

	// テキスト速度
	abstract public string OPTION_SYSTEM_TEXT_SPEED { get; }

	// 自動送り
	abstract public string OPTION_SYSTEM_TEXT_AUTO { get; }

	// スキップ
	abstract public string OPTION_SYSTEM_TEXT_SKIP { get; }

	// 既読メッセージ
	abstract public string OPTION_SYSTEM_TEXT_TYPE1 { get; }

	// 文章送りの操作
	abstract public string OPTION_SYSTEM_TEXT_TYPE2 { get; }

	// 見栄え
	abstract public string OPTION_SYSTEM_VIEW { get; }

	// テキストボックス
	abstract public string OPTION_SYSTEM_VIEW_TEXTBOX { get; }

	// テキストの縁取り設定
	abstract public string OPTION_SYSTEM_VIEW_OUTLINE { get; }

	// テキストを非表示にできるボタンの表示
	abstract public string OPTION_SYSTEM_VIEW_HIDE_BUTTON { get; }

	// コントローラの操作ガイドの表示
	abstract public string OPTION_SYSTEM_VIEW_KEYASSIGN { get; }

	// 言語
	abstract public string OPTION_SYSTEM_VIEW_LANGUAGE { get; }

	// 画面の表示
	abstract public string OPTION_SYSTEM_VIEW_FULLSCREEN { get; }

	// 解像度
	abstract public string OPTION_SYSTEM_VIEW_RESOLUTION { get; }

	// システム
	// 全般
	abstract public string OPTION_SYSTEM_GENERAL { get; }

	// コントローラの決定ボタン(Nintendo Switch専用)
	abstract public string OPTION_SYSTEM_BUTTON_TYPE { get; }

	// セーブデータを削除
	abstract public string OPTION_SYSTEM_DELETE { get; }

	// 解除していないオプションの解禁
	abstract public string OPTION_SYSTEM_UNLOCK { get; }

	// オプションの初期化
	abstract public string OPTION_SYSTEM_RESET { get; }

	// オプション解禁のポップアップ
	abstract public string OPTION_POPUP_UNLOCK { get; }

	//=======================================================================
	// 個別要素
	//=======================================================================
	// 大きくする
	abstract public string OPTION_ELEMENT_VOLUME_BIG { get; }

	// 小さくする
	abstract public string OPTION_ELEMENT_VOLUME_SMALL { get; }

	// 100%
	abstract public string OPTION_ELEMENT_IN_VOICE_100 { get; }

	// 90%
	abstract public string OPTION_ELEMENT_IN_VOICE_90 { get; }

	// 80%
	abstract public string OPTION_ELEMENT_IN_VOICE_80 { get; }

	// 70%
	abstract public string OPTION_ELEMENT_IN_VOICE_70 { get; }

	// 60%
	abstract public string OPTION_ELEMENT_IN_VOICE_60 { get; }

	// 50%
	abstract public string OPTION_ELEMENT_IN_VOICE_50 { get; }

	// 40%
	abstract public string OPTION_ELEMENT_IN_VOICE_40 { get; }

	// 30%
	abstract public string OPTION_ELEMENT_IN_VOICE_30 { get; }

	// 20%
	abstract public string OPTION_ELEMENT_IN_VOICE_20 { get; }

	// 10%
	abstract public string OPTION_ELEMENT_IN_VOICE_10 { get; }
	
	// 自動送りの間隔
	abstract public string OPTION_ELEMENT_FAST { get; }

	// 自動送りの間隔
	abstract public string OPTION_ELEMENT_SLOW { get; }

	// 未読でもスキップする
	abstract public string OPTION_ELEMENT_SKIP_ALL { get; }

	// 既読のみスキップする
	abstract public string OPTION_ELEMENT_SKIP_DEFAULT { get; }

	// 読み進めたメッセージを残す
	abstract public string OPTION_ELEMENT_TEXT_TYPE1_KEEP { get; }

	// 選択した時点で読み進めるのをやめる
	abstract public string OPTION_ELEMENT_TEXT_TYPE1_STOP { get; }

	// 文章送りをキャンセルする
	abstract public string OPTION_ELEMENT_TEXT_TYPE2_CANCEL { get; }

	// 自動モードを継続する
	abstract public string OPTION_ELEMENT_TEXT_TYPE2_KEEP { get; }

	// 薄い
	abstract public string OPTION_ELEMENT_THIN { get; }

	// 濃い
	abstract public string OPTION_ELEMENT_DARK { get; }

	// 黒
	abstract public string OPTION_ELEMENT_OUTLINE { get; }

	// 影
	abstract public string OPTION_ELEMENT_SHADOW { get; }

	// オン
	abstract public string OPTION_ELEMENT_ON { get; }

	// オフ
	abstract public string OPTION_ELEMENT_OFF { get; }

	// 決定ボタンがA
	abstract public string OPTION_ELEMENT_BUTTON_TYPE_A { get; }

	// 決定ボタンがB
	abstract public string OPTION_ELEMENT_BUTTON_TYPE_B { get; }

	// 決定
	abstract public string OPTION_ELEMENT_SUBMIT { get; }

	// 日本語
	abstract public string OPTION_ELEMENT_LANGUAGE_JAPANESE { get; }

	// 英語
	abstract public string OPTION_ELEMENT_LANGUAGE_ENGLISH { get; }

	// 中国語簡体字
	abstract public string OPTION_ELEMENT_LANGUAGE_CHINESE_S { get; }

	// フルスクリーン表示
	abstract public string OPTION_ELEMENT_FULLSCREEN { get; }

	// ウィンドウ表示
	abstract public string OPTION_ELEMENT_WINDOW { get; }

	// 3840×2160
	abstract public string OPTION_ELEMENT_WINDOW_4K { get; }

	// 1920×1080
	abstract public string OPTION_ELEMENT_WINDOW_FHD { get; }

	// 1280×720
	abstract public string OPTION_ELEMENT_WINDOW_HD { get; }

	// 3840×2160
	abstract public string OPTION_ELEMENT_RESOLUTION_4K { get; }

	// 1920×1080
	abstract public string OPTION_ELEMENT_RESOLUTION_FHD { get; }

	//=======================================================================
	// 操作ガイド
	//=======================================================================
	// Y/決定
	abstract public string OPTION_MUSIC_GUIDE_SUBMIT { get; }

	// B/キャンセル
	abstract public string OPTION_MUSIC_GUIDE_CANCEL { get; }

	// X/メニュー
	abstract public string OPTION_MUSIC_GUIDE_MENU { get; }

	// A/オプション
	abstract public string OPTION_MUSIC_GUIDE_OPTION { get; }

	// L1/前へ
	abstract public string OPTION_MUSIC_GUIDE_L1 { get; }

	// R1/次へ
	abstract public string OPTION_MUSIC_GUIDE_R1 { get; }


	//=======================================================================
	// ダイアログ
	//=======================================================================

	// [本編]課金対象の項目を選んだ時のダイアログの文章
	abstract public string DIALOG_BILLING { get; }

	// [本編]psのデータ破損
	abstract public string DIALOG_PS_BROKEN_SAVEDATA { get; }

	// 既読スキップ設定が無効に設定されている時のダイアログの文章
	abstract public string DIALOG_WORD_ALREADY_READ { get; }

	// [本編]タイトルへ戻るダイアログの文章
	abstract public string DIALOG_RETURN_TITLE { get; }

	// ゲームを終了するダイアログの文章
	abstract public string DIALOG_QUIT_GAME { get; }

	//ストアレビュー誘導を実行できるか
	abstract public string DIALOG_OPEN_REVIEW_API { get; }

	// ストアレビュー誘導
	abstract public string DIALOG_OPEN_REVIEW { get; }

	// スキップ中にカレンダーを起動した場合、スキップを停止するダイアログの文章
	abstract public string DIALOG_JUMP_NEXT { get; }

	// [配下/オンリー]セーブ実行ダイアログの文章
	abstract public string DIALOG_SAVE_CREATE { get; }

	// [配下/オンリー]上書き保存ダイアログの文章
	abstract public string DIALOG_SAVE_OVERWRITE { get; }

	// [配下/オンリー]ロード実行ダイアログの文章
	abstract public string DIALOG_LOAD { get; }

	// [配下/オンリー]削除実行ダイアログの文章
	abstract public string DIALOG_SAVE_DELETE { get; }

	// [配下/オンリー]オプションを初期化するダイアログの文章
	abstract public string DIALOG_OPTION_RESET { get; }

	// [本編]シークレットの解禁を行いました
	abstract public string DIALOG_APPEND_INFO { get; }

	// [本編]xbox サインインエラー
	abstract public string DIALOG_XBOX_SIGNINERROR { get; }

	// [配下/オンリー]言語を変更するダイアログの文章
	abstract public string DIALOG_SWITCH_LANGUAGE { get; }

	// [本編]解像度を変更するダイアログの文章
	abstract public string DIALOG_SWITCH_RESOLUTION { get; }

	// [本編]ボタン ロードする。
	abstract public string DIALOG_BUTTON_LOAD { get; }

	// [本編]ボタン 上書き保存する。
	abstract public string DIALOG_BUTTON_OVERWRITE { get; }

	// [本編]ボタン 切り替え終了
	abstract public string DIALOG_BUTTON_JUMP { get; }

	// [本編]ボタン タイトルへ戻る。
	abstract public string DIALOG_BUTTON_RETURN_TITLE { get; }

	// [本編]ボタン 削除する。
	abstract public string DIALOG_BUTTON_DELETE { get; }

	// [本編]ボタン キャンセル
	abstract public string DIALOG_BUTTON_CANCEL { get; }

	// [本編]はい
	abstract public string DIALOG_BUTTON_SUBMIT { get; }

	// [本編]閉じる。
	abstract public string DIALOG_BUTTON_OK { get; }

	// [本編]ボタン サインイン
	abstract public string DIALOG_BUTTON_SIGNIN { get; }


	//=======================================================================
	// トースト
	//=======================================================================

	// [本編]取得済みのメッセージを読み直した場合のトースト
	abstract public string TOAST_WORD_ALREADY_READ { get; }

	// [本編]セーブした場合のトースト
	abstract public string TOAST_SAVE { get; }

	// [本編]ロードした場合のトースト
	abstract public string TOAST_LOAD { get; }

	// [本編]削除した場合のトースト
	abstract public string TOAST_SAVE_DELETE { get; }

	// [本編]選択肢からの分岐を戻した場合のトースト。リストア実装
	abstract public string TOAST_RESTORE { get; }

	// [本編]オプションのリセット実行
	abstract public string TOAST_OPTION_RESET { get; }
}
