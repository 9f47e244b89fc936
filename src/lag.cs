/*
 * Supplies the program's user-facing texts in Japanese and English from one lookup table. Each
 * text exists as a pair of public static string fields, one per language. The constructor copies
 * all pairs, in strList order, into the static two-dimensional array array2Db, with column 0
 * holding Japanese and column 1 holding English. The constructor also picks the instance's
 * language from the current culture, and set_language can change it later. get_string reads the
 * row given by a strList value and the column given by the chosen language, so the row order of
 * the table must stay in step with strList.
 */
using System;

/// <summary>
/// Each instance keeps its own language choice, but the table it reads is static and shared by all
/// instances. Constructing another Lag rebuilds that table for every instance and sets only the new
/// instance's language.
/// </summary>
public class Lag
{
	//日本語 or 英語
	public enum langList { Japanese = 0, English };

	/// <summary>
	/// Column selector used by get_string(strList). The constructor sets it from the culture, and
	/// afterwards only set_language changes it. Its numeric value is used directly as the array
	/// column, so lookups succeed only while it is 0 or 1.
	/// </summary>
	private langList Language;

	/// <summary>
	/// Row index into array2Db. Each member's numeric value starts at 0 for NewLine and rises by
	/// one, and that value is the row the constructor fills with the matching _jp/_en pair.
	/// Inserting, removing or reordering a member without making the same change in the array
	/// initializer moves every later lookup onto the wrong text, and the compiler does not report
	/// it.
	/// </summary>
	public enum strList : int
	{
		NewLine = 0,
		AutoScale,
		AlarmHis,
		Close,
		Clear,
		CloseAlmHis,
		ClearAlmHis,
		WhenClr,
		Star_AlmHis,
		Font,
		File,
		Import,
		EndImpDisp,
		Export_E,
		ScreenPrn,
		End_X,
		Config,
		CommPort,
		RecIntrval,
		StepSet,
		Language,
		Help_H,
		Help_L,
		Version,
		Temp,
		SetVal,
		MesVal,
		ManipVal,
		Communication,
		Operation,
		start,
		stop,
		Start,
		Stop,
		Connection,
		DisConnection,
		RealTimeMes,
		StartStopComm,
		StartStopTempCtrl,
		star,
		AlmOccur,
		AlmRecv,
		Occurred,
		Recover,
		Worked,
		TempCtrlLmt,
		Uncontrollable,
		Door,
		LowW_level,
		CompOver,
		HeaterDiscnn,
		TempSensErr,
		OverheatSafe,
		PeltierErr,
		Blackout,
		CommunicationErr,
		AutoScaling1,
		AutoScaling2,
		DisAlmHis,
		RedDisp,
		SelReadFile,
		Encode,
		DipPastData,
		UnderBar,
		SolValv,
		Alarm,
		HelpFile,
		Celcis,
		ExeAfterConn,
		CoolStart,
		CoolStop,
		SolValvStrong,
		SolValvWeak,
		NonConnTempCtrl,
		File_W_err,
		StepTable,
		StepTable_,
		Open_O,
		Save_S,
		SaveAs_N,
		Edit,
		Insert,
		Copy_Insert,
		Copy_Add,
		DelLine,
		DelAll,
		NonStep,
		NewFile_csv,
		csvFile,
		MakeName,
		NotAutoSetData,
		LastDate,
		OutOfIndex_No,
		ConfConn,
		Cancel,
		Connected,
		DisConnected,
		GetModel_NAK,
		GetModel_TO,
		GetModel_FMT,
		GetModel_OTH,
		SpcObject,
		ResetTime,
		AdvTime,
		MoveHiTemp,
		MoveLoTemp,
		MoveTopData,
		MoveBtmData,
		SclTopData,
		SclBtmData,
		StopScl,
		itemNonMV,
		itemWithMV,
		itemPeripheral,
		Date,
		Year,
		Month,
		Day,
		Hour,
		Min,
		Sec,
		sec_lab,
		ModelName,
		SlectAll,
		CanAll,
		Sort,
		Exe,
		End,
		Del,
		Export,
		Time5sec,
		Time10sec,
		Time30sec,
		Time1min,
		Time2min,
		Time5min,
		Time10min,
		Time30min,
		Time1hour,
		Time2hour,
		Time4hour,
		Time6hour,
		Temp1c,
		Temp2c,
		Temp5c,
		Temp10c,
		Temp20c,
		TimeLabel,
		TempLabel,
		RunTime,
		PassTime,
		StatRun,
		StatStop,
		StatRecord,
		InputRange,
		ON,
		OFF,
		Strong,
		Weak,
		Heater,
		Cooling,
		SolenoidValve,
		CirculationPump,
		FromTo,
		Version_EPmon,
		SelFile,
		StepRunExe,
		CurrentStep,
		TimeToStepEnd,
		TimeToOpeEnd,
		ErrConts,
		StackTrc,
		Warning,
		Step,
		Time_HHMMSS,
		Temp_Cls,
		Temp_Pri,
		SetTempSet,
		GetMesTemp,
		GetTempSet,
		TempCtrlStartStop,
		GetStat,
		GetModelName,
		GetMV,
		ChangeCool,
		CoolManCtrl,
		Peripheral_load,
		SlectDelFile,
		SlectExpFile,
		ChkAllFile,
		UnChkAllFile,
		TglDate,
		ExeDel,
		ExeExp,
		EndProgram,
		USBVolmEmpty,
		AmpuntVolumeExp,
		ShortUSBVolm,
		FinishExp,
		Notice,
		EndDel,
		DelLog,
		SaveData_End,
		WaitSecond,
		ScrollTime,
		ScrollTemp,
		ProgramRunning,
		CanNotMultiple,
		Exception,
		CotctsUs,
		SettingRange,
		TimeItemSnd,
		NonStr,
		/// <summary>
		/// Num is not a text. Its value, 213, equals the number of rows in array2Db, so it works as
		/// a count. Passing it to get_string indexes one past the last row and throws
		/// IndexOutOfRangeException.
		/// </summary>
		Num
	}

	/// <summary>
	/// Japanese column texts. These public static fields can be reassigned, but array2Db holds the
	/// references read when a Lag is constructed. Reassigning a field here or in the English block
	/// afterwards changes get_string results only after another Lag is constructed.
	/// </summary>
	static public string NewLine_jp = "\n\r";
	static public string AutoScale_jp = "オートスケール";
	static public string AlarmHis_jp = "アラーム履歴";
	static public string Close_jp = "閉じる";
	static public string Clear_jp = "クリア";
	static public string CloseAlmHis_jp = " アラーム履歴画面を閉じます";
	static public string ClearAlmHis_jp = "アラーム履歴をクリアします\r\n";
	static public string WhenClr_jp = "クリアすると「アラーム履歴ボタン」の色は正常に戻ります";
	static public string Star_AlmHis_jp = "★ アラーム履歴";
	/// <summary>
	/// The Font row holds a font family name rather than display text, so a lookup gives a face
	/// name chosen per language.
	/// </summary>
	static public string Font_jp = "ＭＳ Ｐ ゴシック";
	/// <summary>
	/// In each menu label pair defined here, the letter after &amp; is the same in both columns,
	/// for example File(&amp;F) and Open(&amp;O). Switching the language therefore changes the
	/// wording but not that letter.
	/// </summary>
	static public string File_jp = "ファイル(&F)";
	static public string Import_jp = "インポート(&I)...";
	static public string EndImpDisp_jp = "ｲﾝﾎﾟｰﾄ表示の終了(&R)...";
	static public string Export_E_jp = "エクスポート(&E)";
	static public string ScreenPrn_jp = "画面印刷(&P)";
	static public string End_X_jp = "終了(&X)";
	static public string Config_jp = "設定(&S)";
	static public string CommPort_jp = "通信ポート(&C)...";
	static public string RecIntrval_jp = "記録間隔(&R)...";
	static public string StepSet_jp = "ステップ運転設定(&T)...";
	static public string Language_jp = "言語設定(&L)";
	static public string Help_H_jp = "ヘルプ(&H)";
	static public string Help_L_jp = "ヘルプ(&L)...";
	static public string Version_jp = "バージョン(&V)...";
	static public string Temp_jp = "温度";
	static public string SetVal_jp = "設定値:";
	static public string MesVal_jp = "測定値:";
	static public string ManipVal_jp = "操作量:";
	static public string Communication_jp = "通信";
	static public string Operation_jp = "運転";
	/// <summary>
	/// start and Start, and likewise stop and Stop, are separate rows with the same Japanese text.
	/// They differ only in the English column, by the case of the first letter, so the choice of
	/// member matters only when English is selected.
	/// </summary>
	static public string start_jp = "開始";
	static public string stop_jp = "停止";
	static public string Start_jp = "開始";
	static public string Stop_jp = "停止";
	static public string Connection_jp = "接続";
	static public string DisConnection_jp = "切断";
	static public string RealTimeMes_jp = "リアルタイム測定";
	static public string StartStopComm_jp = "装置との通信を開始・停止します";
	static public string StartStopTempCtrl_jp = "温度制御を開始・停止します";
	static public string star_jp = "★";
	static public string AlmOccur_jp = "アラームが発生しました。\r\n";
	static public string AlmRecv_jp = "アラームから復帰しました。\r\n";
	/// <summary>
	/// Occurred, Recover and Worked hold only a trailing phrase. In English each starts with a
	/// space so that it can follow an item name. Concatenating Door and Occurred from the English
	/// column gives "Door occurred." plus CR LF. From the Japanese column it gives ドア followed by
	/// が発生しました。 plus CR LF.
	/// </summary>
	static public string Occurred_jp = "が発生しました。\r\n";
	static public string Recover_jp = "から復帰しました。\r\n";
	static public string Worked_jp = "が動作しました。\r\n";
	static public string TempCtrlLmt_jp = "温調上下限";
	static public string Uncontrollable_jp = "温調不能";
	static public string Door_jp = "ドア";
	static public string LowW_level_jp = "水位低下";
	static public string CompOver_jp = "コンプレッサオーバーロード";
	static public string HeaterDiscnn_jp = "ヒータ断線異常";
	static public string TempSensErr_jp = "温度センサ異常";
	static public string OverheatSafe_jp = "過昇温度安全機能";
	static public string PeltierErr_jp = "ペルチェ断線・ショート異常";
	static public string Blackout_jp = "停電";
	static public string CommunicationErr_jp = "装置との通信が途絶しました。\r\n";
	/// <summary>
	/// AutoScaling1 and AutoScaling2 are the two halves of one message. The first half ends in CR
	/// LF in both languages, so joining them in order yields a two-line text.
	/// </summary>
	static public string AutoScaling1_jp = "時間軸、温度軸をデータに合わせて\r\n";
	static public string AutoScaling2_jp = "自動スケーリングします";
	static public string DisAlmHis_jp = "アラーム履歴を表示します\r\n";
	static public string RedDisp_jp = "アラームが発生しているときは赤くなります";
	static public string SelReadFile_jp = "読みだすファイルを選択してください";
	/// <summary>
	/// The Encode row holds an encoding name rather than display text. The Japanese column names
	/// Shift JIS and the English column names UTF-8, so a lookup returns the name paired with the
	/// selected language.
	/// </summary>
	static public string Encode_jp = "shift-jis";
	static public string DipPastData_jp = "_過去データの表示";
	static public string UnderBar_jp = "_";
	static public string SolValv_jp = "電磁弁";
	static public string Alarm_jp = "アラーム\r\n";
	/// <summary>
	/// The HelpFile row holds a file name that differs between the two columns, so a lookup yields
	/// the file name for the selected language.
	/// </summary>
	static public string HelpFile_jp = "EPMonHelp.chm";
	static public string Celcis_jp = "[℃]";
	static public string ExeAfterConn_jp = "通信を確立させてから行ってください。";
	static public string CoolStart_jp = "冷凍機オン";
	static public string CoolStop_jp = "冷凍機オフ";
	static public string SolValvStrong_jp = "/電磁弁強";
	static public string SolValvWeak_jp = "/電磁弁弱";
	static public string NonConnTempCtrl_jp = "温調器に接続できません";
	static public string File_W_err_jp = "ファイル書き込みエラーが発生しました。";
	static public string StepTable_jp = "ステップ運転設定表";
	static public string StepTable__jp = "ステップ運転設定表_";
	static public string Open_O_jp = "開く(&O)...";
	static public string Save_S_jp = "上書き保存(&S)";
	static public string SaveAs_N_jp = "名前を付けて保存(&N)...";
	static public string Edit_jp = "編集(&E)";
	static public string Insert_jp = "1行挿入する(&I)...";
	static public string Copy_Insert_jp = "コピー[選択行のあとに挿入](&C)...";
	static public string Copy_Add_jp = "コピー[末尾に追加](&Q)...";
	static public string DelLine_jp = "選択行を削除する(&D)...";
	static public string DelAll_jp = "全行を削除する(&W)...";
	static public string NonStep_jp = "実行するｽﾃｯﾌﾟがありません";
	static public string NewFile_csv_jp = "新しいファイル.csv";
	/// <summary>
	/// csvFile holds a description and a pattern separated by a vertical bar. Only the description
	/// part differs between the languages, and the *.csv pattern is identical in both columns.
	/// </summary>
	static public string csvFile_jp = "CSVファイル(*.csv)|*.csv";
	static public string MakeName_jp = "名前をつけて保存してください";
	static public string NotAutoSetData_jp = "Auto運転用の設定データではありません。";
	static public string LastDate_jp = "最終更新日時:";
	static public string OutOfIndex_No_jp = "ｲﾝﾃﾞｯｸｽ範囲外です。 番号:";
	static public string ConfConn_jp = "接続確認";
	static public string Cancel_jp = "キャンセル";
	static public string Connected_jp = "装置との接続が可能な状態です";
	static public string DisConnected_jp = "装置との接続が確立しません";
	static public string GetModel_NAK_jp = "モデル名取得（NAK）";
	static public string GetModel_TO_jp = "モデル名取得（ﾀｲﾑｱｳﾄ）";
	static public string GetModel_FMT_jp = "モデル名取得（ﾌｫｰﾏｯﾄ）";
	static public string GetModel_OTH_jp = "モデル名取得（その他）";
	static public string SpcObject_jp = "オブジェクトを指定してください。";
	static public string ResetTime_jp = "時刻を戻します";
	static public string AdvTime_jp = "時刻を進めます";
	static public string MoveHiTemp_jp = "高温側に移動します";
	static public string MoveLoTemp_jp = "低温側に移動します";
	static public string MoveTopData_jp = "データ先頭に移動します";
	static public string MoveBtmData_jp = "データ末尾に移動します";
	static public string SclTopData_jp = "データ先頭までスクロールします";
	static public string SclBtmData_jp = "データ末尾までスクロールします";
	static public string StopScl_jp = "スクロールを停止します";
	/// <summary>
	/// The item rows are CSV header lines ending in CR LF. Both columns have the same field count:
	/// 5 for itemNonMV, 8 for itemWithMV and 6 for itemPeripheral. As a result, a header has the
	/// same width in either language and only the names change.
	/// </summary>
	static public string itemNonMV_jp = "時刻,設定温度[℃],測定温度[℃],運転状態,アラーム\r\n";
	static public string itemWithMV_jp = "時刻,設定温度[℃],測定温度[℃],運転状態,アラーム,操作量[%],冷凍機,電磁弁\r\n";
	static public string itemPeripheral_jp = "時刻,測定温度[℃],ヒータ,冷凍機,電磁弁,ポンプ\r\n";
	static public string Date_jp = "日付：, ";
	/// <summary>
	/// Year through Sec each follow a number when concatenated in order. The Japanese column uses
	/// unit characters and the English column uses underscores, and both Sec entries end in .csv.
	/// With the numbers 1 to 6 placed before them, English gives 1_2_3_4_5_6.csv and Japanese gives
	/// 1年2月3日4時5分6秒.csv.
	/// </summary>
	static public string Year_jp = "年";
	static public string Month_jp = "月";
	static public string Day_jp = "日";
	static public string Hour_jp = "時";
	static public string Min_jp = "分";
	static public string Sec_jp = "秒.csv";
	static public string sec_lab_jp = "[秒]";
	static public string ModelName_jp = "型式：,";
	static public string SlectAll_jp = "全選択";
	static public string CanAll_jp = "全解除";
	static public string Sort_jp = "ソート";
	static public string Exe_jp = "実行";
	static public string End_jp = "終了";
	static public string Del_jp = "削除";
	static public string Export_jp = "エクスポート";
	static public string Time5sec_jp = "5[秒]";
	static public string Time10sec_jp = "10[秒]";
	static public string Time30sec_jp = "30[秒]";
	static public string Time1min_jp = "1[分]";
	static public string Time2min_jp = "2[分]";
	static public string Time5min_jp = "5[分]";
	static public string Time10min_jp = "10[分]";
	static public string Time30min_jp = "30[分]";
	static public string Time1hour_jp = "1[時間]";
	static public string Time2hour_jp = "2[時間]";
	static public string Time4hour_jp = "4[時間]";
	static public string Time6hour_jp = "6[時間]";
	static public string Temp1c_jp = "1[℃]";
	static public string Temp2c_jp = "2[℃]";
	static public string Temp5c_jp = "5[℃]";
	static public string Temp10c_jp = "10[℃]";
	static public string Temp20c_jp = "20[℃]";
	static public string TimeLabel_jp = "時刻 [d/hh:mm:ss]";
	static public string TempLabel_jp = "温度[℃]";
	static public string RunTime_jp = "運転時間";
	static public string PassTime_jp = "経過時間";
	static public string StatRun_jp = "[運転中]";
	static public string StatStop_jp = "[停止中]";
	static public string StatRecord_jp = "[データ記録中]";
	static public string InputRange_jp = "入力範囲:";
	static public string ON_jp = "オン";
	static public string OFF_jp = "オフ";
	static public string Strong_jp = "強";
	static public string Weak_jp = "弱";
	static public string Heater_jp = "ヒーター";
	static public string Cooling_jp = "冷凍機";
	static public string SolenoidValve_jp = "電磁弁";
	static public string CirculationPump_jp = "循環ポンプ";
	static public string FromTo_jp = "～";
	static public string Version_EPmon_jp = "バージョン情報(EPMon)";
	static public string SelFile_jp = "* 選択ファイル";
	static public string StepRunExe_jp = "* ｽﾃｯﾌﾟ運転実行状態";
	static public string CurrentStep_jp = "* 現在実行ｽﾃｯﾌﾟ";
	static public string TimeToStepEnd_jp = "* ｽﾃｯﾌﾟ終了までの時間";
	static public string TimeToOpeEnd_jp = "* 運転終了までの時間";
	static public string ErrConts_jp = "【エラー内容】\n";
	static public string StackTrc_jp = "【スタックトレース】 \n";
	static public string Warning_jp = "警告";
	static public string Step_jp = "ステップ";
	/// <summary>
	/// Time_HHMMSS, Temp_Cls and Temp_Pri contain CR LF in both languages, so each of these labels
	/// always spans two lines.
	/// </summary>
	static public string Time_HHMMSS_jp = "時間\r\n[(D.)HH:MM:SS]";
	static public string Temp_Cls_jp = "温度\r\n[℃]";
	static public string Temp_Pri_jp = "温度\r\n優先";
	static public string SetTempSet_jp = "設定温度設定,";
	static public string GetMesTemp_jp = "測定温度取得,";
	static public string GetTempSet_jp = "設定温度取得,";
	static public string TempCtrlStartStop_jp = "温調開始・停止,";
	static public string GetStat_jp = "状態取得,";
	static public string GetModelName_jp = "モデル名取得,";
	static public string GetMV_jp = "操作量取得,";
	static public string ChangeCool_jp = "冷凍能力切り替え,";
	static public string CoolManCtrl_jp = "冷凍機、ﾋｰﾀﾏﾆｭｱﾙ制御,";
	static public string Peripheral_load_jp = "周辺負荷操作";
	static public string SlectDelFile_jp = "削除するファイルを選択して実行ボタンを押して下さい。";
	static public string SlectExpFile_jp = "エクスポートするファイルを選択して実行ボタンを押して下さい。";
	static public string ChkAllFile_jp = "全てのファイルにチェックを入れます。";
	static public string UnChkAllFile_jp = "全てのファイルのチェックを外します。";
	static public string TglDate_jp = "新しい日付順、古い日付順を切り替えます。";
	static public string ExeDel_jp = "削除を実行します。";
	static public string ExeExp_jp = "エクスポートを実行します。(USBメモリを挿入すると有効になります";
	static public string EndProgram_jp = "プログラムを終了します。";
	static public string USBVolmEmpty_jp = "USBメモリの空き容量：";
	static public string AmpuntVolumeExp_jp = "ｴｸｽﾎﾟｰﾄするﾌｧｲﾙの合計量：";
	static public string ShortUSBVolm_jp = "USBメモリの空き容量が足りません";
	static public string FinishExp_jp = "件のエクスポートが完了しました";
	static public string Notice_jp = "お知らせ";
	static public string EndDel_jp = "件の削除が完了しました";
	static public string DelLog_jp = "ﾛｸﾞﾃﾞｰﾀの削除,ﾃﾞｰﾀのｴｸｽﾎﾟｰﾄを行います。\r\nﾎﾞﾀﾝを押して下さい。";
	static public string SaveData_End_jp = "データを保存してプログラムを終了しています。\r\n";
	static public string WaitSecond_jp = "しばらくお待ちください。";
	static public string ScrollTime_jp = "時刻ｽｹｰﾙの上でﾏｳｽをﾎｲｰﾙすると\r\n時間ｽｹｰﾙが変わります";
	static public string ScrollTemp_jp = "温度ｽｹｰﾙの上でﾏｳｽをﾎｲｰﾙすると\r\n温度ｽｹｰﾙが変わります";
	static public string ProgramRunning_jp = "既にプログラムは起動しています。\r\n";
	static public string CanNotMultiple_jp = "多重起動はできません。";
	static public string Exception_jp = "による例外通知です。";
	static public string CotctsUs_jp = "エラーが発生しました。最寄のエグザンプル機器の営業所にお知らせ下さい\n\n";
	/// <summary>
	/// SettingRange is message text only. Nothing in this class checks a value against the range
	/// the message states.
	/// </summary>
	static public string SettingRange_jp = "設定可能範囲は -40.0[℃] ～ 150.0[℃]です。";
	/// <summary>
	/// The CSV header row has the same run of empty fields between the send and receive headings in
	/// both languages, so the receive heading lands in the same column either way.
	/// </summary>
	static public string TimeItemSnd_jp = "時刻,項目,送信バイト(16進),,,,,,,,,,,,,,,,,受信バイト(16進)\r\n";
	static public string NonStr_jp = "";

	/// <summary>
	/// English column texts. A field's row is fixed by where it appears in the initializer below,
	/// not by its name. Each _en field must therefore sit in the same initializer row as its _jp
	/// partner.
	/// </summary>
	static public string NewLine_en = "\n\r";
	static public string AutoScale_en = "Auto Scale";
	static public string AlarmHis_en = "Alarm History";
	static public string Close_en = "Close";
	static public string Clear_en = "Clear";
	static public string CloseAlmHis_en = "Close alarm history";
	static public string ClearAlmHis_en = "Clear alarm history\r\n";
	static public string WhenClr_en = "The color of [Alarm history button] returns to normal when cleared";
	static public string Star_AlmHis_en = "* Alarm history";
	static public string Font_en = "Arial Unicode MS";
	static public string File_en = "File(&F)";
	static public string Import_en = "Import(&I)...";
	static public string EndImpDisp_en = "Close Import Display(&R)...";
	static public string Export_E_en = "Export(&E)";
	static public string ScreenPrn_en = "Print Screen(&P)";
	static public string End_X_en = "End(&X)";
	static public string Config_en = "Setteng(&S)";
	static public string CommPort_en = "Communication(&C)...";
	static public string RecIntrval_en = "Recording Interval(&R)...";
	static public string StepSet_en = "Set Step-by-Step Operation(&T)...";
	static public string Language_en = "Language(&L)";
	static public string Help_H_en = "Help(&H)";
	static public string Help_L_en = "Help(&L)...";
	static public string Version_en = "Version(&V)...";
	static public string Temp_en = "Temperature";
	static public string SetVal_en = "  SV:";
	static public string MesVal_en = "  PV:";
	static public string ManipVal_en = "Manipulated value:";
	/// <summary>
	/// Communication_en and Connection_en have the same English text, but their Japanese texts
	/// differ. They are distinct rows, so merging them would change the Japanese output.
	/// </summary>
	static public string Communication_en = "Connection";
	static public string Operation_en = "Run";
	static public string start_en = "start";
	static public string stop_en = "stop";
	static public string Start_en = "Start";
	static public string Stop_en = "Stop";
	static public string Connection_en = "Connection";
	static public string DisConnection_en = "Disconnection";
	static public string RealTimeMes_en = "_Real time measurement";
	static public string StartStopComm_en = "Start/Stop communication with the device";
	static public string StartStopTempCtrl_en = "Start/Stop temperature control";
	static public string star_en = "*";
	static public string AlmOccur_en = " alarm occurred.\r\n;";
	static public string AlmRecv_en = " alarm cancellation.\r\n ";
	static public string Occurred_en = " occurred.\r\n";
	static public string Recover_en = " recover.\r\n";
	static public string Worked_en = " worked.\r\n";
	static public string TempCtrlLmt_en = "Temperature control upper/lower limits";
	static public string Uncontrollable_en = "Uncontrollable";
	static public string Door_en = "Door";
	static public string LowW_level_en = "Low water level";
	static public string CompOver_en = "Compressor overload";
	static public string HeaterDiscnn_en = "Heater disconnection abnormality";
	static public string TempSensErr_en = "Temperature sensor error";
	static public string OverheatSafe_en = "Overheat temperature safety function";
	static public string PeltierErr_en = "Peltier disconnection / short circuit abnormality";
	static public string Blackout_en = "Blackout";
	static public string CommunicationErr_en = "Communication cutoff\r\n";
	static public string AutoScaling1_en = "Automatic scaling of time axis and\r\n";
	static public string AutoScaling2_en = "temperature axis according to data";
	static public string DisAlmHis_en = "Display alarm history\r\n";
	static public string RedDisp_en = "Display Redas as larming.";
	static public string SelReadFile_en = "Select a file to read";
	static public string Encode_en = "utf-8";
	static public string DipPastData_en = "_Display past data";
	static public string UnderBar_en = "_";
	static public string SolValv_en = "Solenoid valve";
	static public string Alarm_en = "Alarm\r\n";
	static public string HelpFile_en = "EPMonHelpEn.chm";
	static public string Celcis_en = "[℃]";
	static public string ExeAfterConn_en = "Execute after connection is completed";
	static public string CoolStart_en = "Cooling start";
	static public string CoolStop_en = "Cooling stop";
	static public string SolValvStrong_en = "/Solenoid valve strong;";
	static public string SolValvWeak_en = "/Solenoid valve weak";
	static public string NonConnTempCtrl_en = "Can not connect to temperature controller";
	static public string File_W_err_en = "File write error";
	static public string StepTable_en = "StepTable";
	static public string StepTable__en = "StepTable_";
	static public string Open_O_en = "Open(&O)";
	static public string Save_S_en = "Save(&S)";
	static public string SaveAs_N_en = "Save As(&N)...";
	static public string Edit_en = "Edit(&E)";
	static public string Insert_en = "Insert a Row(&I)...";
	static public string Copy_Insert_en = "Copy [Insert after selected line](&C)...";
	static public string Copy_Add_en = "Copy [Add to the end ](&Q)...";
	static public string DelLine_en = "Delete selected line(&D)...";
	static public string DelAll_en = "Delete all lines(&W)...";
	static public string NonStep_en = "There is no step to execute";
	static public string NewFile_csv_en = "New file.csv";
	static public string csvFile_en = "CSV file(*.csv)|*.csv";
	static public string MakeName_en = "Save it with a name";
	static public string NotAutoSetData_en = "It is not setting data for Auto operation";
	static public string LastDate_en = "Last Modified:";
	static public string OutOfIndex_No_en = "Out of the index range. number:";
	static public string ConfConn_en = "Confirm connection";
	static public string Cancel_en = "Cancel";
	static public string Connected_en = "Communication with the device is enabled";
	static public string DisConnected_en = "Communication with the device is not established";
	static public string GetModel_NAK_en = "Get model name（NAK）";
	static public string GetModel_TO_en = "Get model name(Timeout)";
	static public string GetModel_FMT_en = "Get model name(Format)";
	static public string GetModel_OTH_en = "Get model name(Other)";
	static public string SpcObject_en = "Specify the object";
	static public string ResetTime_en = "Reset Time ";
	static public string AdvTime_en = "Advance time";
	static public string MoveHiTemp_en = "Move to high temperature side";
	static public string MoveLoTemp_en = "Move to low temperature side";
	static public string MoveTopData_en = "Move to beginning of data";
	static public string MoveBtmData_en = "Move to end of data";
	static public string SclTopData_en = "Scroll to the beginning of data";
	static public string SclBtmData_en = "Scroll to the end of the data";
	static public string StopScl_en = "Stop scrolling";
	static public string itemNonMV_en = "Time,SettingsTemp[℃], MesTemp[℃],State,Alarm\r\n";
	static public string itemWithMV_en = "Time,SettingsTemp[℃],MesTemp[℃],State,Alarm,ManipulatedVal[%],Cooling,Solenoid valve\r\n";
	static public string itemPeripheral_en = "Time,MesTemp.[℃],Heater,Cooling,SolenoidValve,Pump\r\n";
	static public string Date_en = "Date:,";
	static public string Year_en = "_";
	static public string Month_en = "_";
	static public string Day_en = "_";
	static public string Hour_en = "_";
	static public string Min_en = "_";
	static public string Sec_en = ".csv";
	static public string sec_lab_en = "[sec]";
	static public string ModelName_en = "Model:,";
	static public string SlectAll_en = "Select all";
	static public string CanAll_en = "Cancel all";
	static public string Sort_en = "Sort";
	static public string Exe_en = "Execute";
	static public string End_en = "Exit";
	static public string Del_en = "Delete";
	static public string Export_en = "Export";
	static public string Time5sec_en = "5[sec]";
	static public string Time10sec_en = "10[sec]";
	static public string Time30sec_en = "30[sec]";
	static public string Time1min_en = "1[min]";
	static public string Time2min_en = "2[min]";
	static public string Time5min_en = "5[min]";
	static public string Time10min_en = "10[min]";
	static public string Time30min_en = "30[min]";
	static public string Time1hour_en = "1[hour]";
	static public string Time2hour_en = "2[hour]";
	static public string Time4hour_en = "4[hour]";
	static public string Time6hour_en = "6[hour]";
	static public string Temp1c_en = "1[℃]";
	static public string Temp2c_en = "2[℃]";
	static public string Temp5c_en = "5[℃]";
	static public string Temp10c_en = "10[℃]";
	static public string Temp20c_en = "20[℃]";
	static public string TimeLabel_en = "Time[d/hh:mm:ss]";
	static public string TempLabel_en = "Temp.[℃]";
	static public string RunTime_en = "Run-time";
	static public string PassTime_en = "Passage";
	static public string StatRun_en = "[Running]";
	static public string StatStop_en = "[Stop]";
	static public string StatRecord_en = "[Recording]";
	static public string InputRange_en = "Input rang";
	static public string ON_en = "ON";
	static public string OFF_en = "OFF";
	static public string Strong_en = "Stong";
	static public string Weak_en = "Weak";
	static public string Heater_en = "Heater";
	static public string Cooling_en = "Cooling";
	static public string SolenoidValve_en = "Solenoid valve";
	static public string CirculationPump_en = "Circulation pump";
	static public string FromTo_en = "..";
	static public string Version_EPmon_en = "Version(EPMon)";
	static public string SelFile_en = "* Selected file";
	static public string StepRunExe_en = "*Step operation execution state";
	static public string CurrentStep_en = "* Current execution step";
	static public string TimeToStepEnd_en = "* Time to end of step";
	static public string TimeToOpeEnd_en = "* Time to end of operation";
	static public string ErrConts_en = "[Error contents]\n";
	static public string StackTrc_en = "[Stack trace]\n";
	static public string Warning_en = "Warning";
	static public string Step_en = "Step";
	static public string Time_HHMMSS_en = "Time\r\n[(D.)HH:MM:SS]";
	static public string Temp_Cls_en = "Temp.\r\n[℃]";
	static public string Temp_Pri_en = "Temp.\r\nPriority";
	static public string SetTempSet_en = "Setting temperature setting";
	static public string GetMesTemp_en = "Acquire measurement temperature";
	static public string GetTempSet_en = "Acquire set temperature";
	static public string TempCtrlStartStop_en = "Start / stop temperature control,";
	static public string GetStat_en = "State acquisition,";
	static public string GetModelName_en = "Acquire model name";
	static public string GetMV_en = "Operation amount acquisition";
	static public string ChangeCool_en = "Chilling capacity switching";
	static public string CoolManCtrl_en = "Refrigerator, heater manual control";
	static public string Peripheral_load_en = "Peripheral load operation";
	static public string SlectDelFile_en = "Select the file you want to delete and press the execute button.";
	static public string SlectExpFile_en = "Select the file to export and press the execute button.";
	static public string ChkAllFile_en = "Check all files.";
	static public string UnChkAllFile_en = "Uncheck all files.";
	static public string TglDate_en = "Toggle by new date or old date.";
	static public string ExeDel_en = "Execute deletion.";
	static public string ExeExp_en = "Perform export. To be effective as inserting the USB memory";
	static public string EndProgram_en = "End of program";
	static public string USBVolmEmpty_en = "Free capacity of USB memory:";
	static public string AmpuntVolumeExp_en = "Total amount of files to be exported";
	static public string ShortUSBVolm_en = "Insufficient USB memory capacity";
	static public string FinishExp_en = "Files Export complete";
	static public string Notice_en = "Notice";
	static public string EndDel_en = "Files delete complete";
	static public string DelLog_en = "Delete or export log data.\r\nPress any button";
	static public string SaveData_End_en = "After saving the data, exit the program\r\n";
	static public string WaitSecond_en = "Wait a while.";
	static public string ScrollTime_en = "Wheel the mouse over the time scale\r\n will change the time scale";
	static public string ScrollTemp_en = "Wheel the mouse over Temperature scale\r\n will change temperature scal";
	static public string ProgramRunning_en = "The program has already started.\r\n";
	static public string CanNotMultiple_en = "Multiple startup is not possible.";
	static public string Exception_en = " Exception notification";
	static public string CotctsUs_en = "An error occurred.Please contact us\n\n";
	static public string SettingRange_en = "The setting range is -40.0 [℃] to 150.0 [℃].";
	static public string TimeItemSnd_en = "Time, item, transmission byte(HEX),,,,,,,,,,,,,,,,,received byte(HEX)\r\n";
	static public string NonStr_en = "";

	/// <summary>
	/// Lookup table of size [213, 2], where the row is (int)strList and the column is
	/// (int)langList. It is static and null until the first Lag is constructed. get_string is an
	/// instance method, so it always sees a built table, but code that reads array2Db directly
	/// before any construction gets null. Each construction replaces the table with a new array.
	/// </summary>
	static public string[,] array2Db;




	/// <summary>
	/// Performs two steps, both needed before lookups: it chooses this instance's language from the
	/// current thread's culture, then rebuilds the shared table. The culture is read only here. A
	/// later culture change does not switch the language unless set_language is called.
	/// </summary>
	public Lag()
	{
		string strLang;

		// CurrentCulture.Name is compared exactly and case-sensitively. Only "ja" and "ja-JP"
		// select Japanese; the Javanese names (jv) and any other culture, including the invariant
		// culture with an empty name, get English.
		strLang = System.Globalization.CultureInfo.CurrentCulture.Name;
		if (strLang == "ja")
			Language = langList.Japanese;
		else if (strLang == "ja-JP")
			Language = langList.Japanese;
		else if (strLang == "jv")
			Language = langList.English;
		else if (strLang == "jv-Latn")
			Language = langList.English;
		else if (strLang == "jv-Latn-ID")
			Language = langList.English;
		else
			Language = langList.English;

		// Rows are written in the exact order of strList, and each row is {Japanese, English},
		// matching langList's values 0 and 1. The number of rows in the initializer sets the
		// array's first dimension. A strList member added without a row here would index past the
		// end.
		array2Db = new string[,]
		{{NewLine_jp,NewLine_en},
		 {AutoScale_jp,AutoScale_en},
		 {AlarmHis_jp,AlarmHis_en},
		 {Close_jp,Close_en},
		 {Clear_jp,Clear_en},
		 {CloseAlmHis_jp,CloseAlmHis_en},
		 {ClearAlmHis_jp,ClearAlmHis_en},
		 {WhenClr_jp,WhenClr_en},
		 {Star_AlmHis_jp,Star_AlmHis_en},
		 {Font_jp,Font_en},
		 {File_jp,File_en},
		 {Import_jp,Import_en},
		 {EndImpDisp_jp,EndImpDisp_en},
		 {Export_E_jp,Export_E_en},
		 {ScreenPrn_jp,ScreenPrn_en},
		 {End_X_jp,End_X_en},
		 {Config_jp,Config_en},
		 {CommPort_jp,CommPort_en},
		 {RecIntrval_jp,RecIntrval_en},
		 {StepSet_jp,StepSet_en},
		 {Language_jp,Language_en},
		 {Help_H_jp,Help_H_en},
		 {Help_L_jp,Help_L_en},
		 {Version_jp,Version_en},
		 {Temp_jp,Temp_en},
		 {SetVal_jp,SetVal_en},
		 {MesVal_jp,MesVal_en},
		 {ManipVal_jp,ManipVal_en},
		 {Communication_jp,Communication_en},
		 {Operation_jp,Operation_en},
		 {start_jp,start_en},
		 {stop_jp,stop_en},
		 {Start_jp,Start_en},
		 {Stop_jp,Stop_en},
		 {Connection_jp,Connection_en},
		 {DisConnection_jp,DisConnection_en},
		 {RealTimeMes_jp,RealTimeMes_en},
		 {StartStopComm_jp,StartStopComm_en},
		 {StartStopTempCtrl_jp,StartStopTempCtrl_en},
		 {star_jp,star_en},
		 {AlmOccur_jp,AlmOccur_en},
		 {AlmRecv_jp,AlmRecv_en},
		 {Occurred_jp,Occurred_en},
		 {Recover_jp,Recover_en},
		 {Worked_jp,Worked_en},
		 {TempCtrlLmt_jp,TempCtrlLmt_en},
		 {Uncontrollable_jp,Uncontrollable_en},
		 {Door_jp,Door_en},
		 {LowW_level_jp,LowW_level_en},
		 {CompOver_jp,CompOver_en},
		 {HeaterDiscnn_jp,HeaterDiscnn_en},
		 {TempSensErr_jp,TempSensErr_en},
		 {OverheatSafe_jp,OverheatSafe_en},
		 {PeltierErr_jp,PeltierErr_en},
		 {Blackout_jp,Blackout_en},
		 {CommunicationErr_jp,CommunicationErr_en},
		 {AutoScaling1_jp,AutoScaling1_en},
		 {AutoScaling2_jp,AutoScaling2_en},
		 {DisAlmHis_jp,DisAlmHis_en},
		 {RedDisp_jp,RedDisp_en},
		 {SelReadFile_jp,SelReadFile_en},
		 {Encode_jp,Encode_en},
		 {DipPastData_jp,DipPastData_en},
		 {UnderBar_jp,UnderBar_en},
		 {SolValv_jp,SolValv_en},
		 {Alarm_jp,Alarm_en},
		 {HelpFile_jp,HelpFile_en},
		 {Celcis_jp,Celcis_en},
		 {ExeAfterConn_jp,ExeAfterConn_en},
		 {CoolStart_jp,CoolStart_en},
		 {CoolStop_jp,CoolStop_en},
		 {SolValvStrong_jp,SolValvStrong_en},
		 {SolValvWeak_jp,SolValvWeak_en},
		 {NonConnTempCtrl_jp,NonConnTempCtrl_en},
		 {File_W_err_jp,File_W_err_en},
		 {StepTable_jp,StepTable_en},
		 {StepTable__jp,StepTable__en},
		 {Open_O_jp,Open_O_en},
		 {Save_S_jp,Save_S_en},
		 {SaveAs_N_jp,SaveAs_N_en},
		 {Edit_jp,Edit_en},
		 {Insert_jp,Insert_en},
		 {Copy_Insert_jp,Copy_Insert_en},
		 {Copy_Add_jp,Copy_Add_en},
		 {DelLine_jp,DelLine_en},
		 {DelAll_jp,DelAll_en},
		 {NonStep_jp,NonStep_en},
		 {NewFile_csv_jp,NewFile_csv_en},
		 {csvFile_jp,csvFile_en},
		 {MakeName_jp,MakeName_en},
		 {NotAutoSetData_jp,NotAutoSetData_en},
		 {LastDate_jp,LastDate_en},
		 {OutOfIndex_No_jp,OutOfIndex_No_en},
		 {ConfConn_jp,ConfConn_en},
		 {Cancel_jp,Cancel_en},
		 {Connected_jp,Connected_en},
		 {DisConnected_jp,DisConnected_en},
		 {GetModel_NAK_jp,GetModel_NAK_en},
		 {GetModel_TO_jp,GetModel_TO_en},
		 {GetModel_FMT_jp,GetModel_FMT_en},
		 {GetModel_OTH_jp,GetModel_OTH_en},
		 {SpcObject_jp,SpcObject_en},
		 {ResetTime_jp,ResetTime_en},
		 {AdvTime_jp,AdvTime_en},
		 {MoveHiTemp_jp,MoveHiTemp_en},
		 {MoveLoTemp_jp,MoveLoTemp_en},
		 {MoveTopData_jp,MoveTopData_en},
		 {MoveBtmData_jp,MoveBtmData_en},
		 {SclTopData_jp,SclTopData_en},
		 {SclBtmData_jp,SclBtmData_en},
		 {StopScl_jp,StopScl_en},
		 {itemNonMV_jp,itemNonMV_en},
		 {itemWithMV_jp,itemWithMV_en},
		 {itemPeripheral_jp,itemPeripheral_en},
		 {Date_jp,Date_en},
		 {Year_jp,Year_en},
		 {Month_jp,Month_en},
		 {Day_jp,Day_en},
		 {Hour_jp,Hour_en},
		 {Min_jp,Min_en},
		 {Sec_jp,Sec_en},
		 {sec_lab_jp,sec_lab_en},
		 {ModelName_jp,ModelName_en},
		 {SlectAll_jp,SlectAll_en},
		 {CanAll_jp,CanAll_en},
		 {Sort_jp,Sort_en},
		 {Exe_jp,Exe_en},
		 {End_jp,End_en},
		 {Del_jp,Del_en},
		 {Export_jp,Export_en},
		 {Time5sec_jp,Time5sec_en},
		 {Time10sec_jp,Time10sec_en},
		 {Time30sec_jp,Time30sec_en},
		 {Time1min_jp,Time1min_en},
		 {Time2min_jp,Time2min_en},
		 {Time5min_jp,Time5min_en},
		 {Time10min_jp,Time10min_en},
		 {Time30min_jp,Time30min_en},
		 {Time1hour_jp,Time1hour_en},
		 {Time2hour_jp,Time2hour_en},
		 {Time4hour_jp,Time4hour_en},
		 {Time6hour_jp,Time6hour_en},
		 {Temp1c_jp,Temp1c_en},
		 {Temp2c_jp,Temp2c_en},
		 {Temp5c_jp,Temp5c_en},
		 {Temp10c_jp,Temp10c_en},
		 {Temp20c_jp,Temp20c_en},
		 {TimeLabel_jp,TimeLabel_en},
		 {TempLabel_jp,TempLabel_en},
		 {RunTime_jp,RunTime_en},
		 {PassTime_jp,PassTime_en},
		 {StatRun_jp,StatRun_en},
		 {StatStop_jp,StatStop_en},
		 {StatRecord_jp,StatRecord_en},
		 {InputRange_jp,InputRange_en},
		 {ON_jp,ON_en},
		 {OFF_jp,OFF_en},
		 {Strong_jp,Strong_en},
		 {Weak_jp,Weak_en},
		 {Heater_jp,Heater_en},
		 {Cooling_jp,Cooling_en},
		 {SolenoidValve_jp,SolenoidValve_en},
		 {CirculationPump_jp,CirculationPump_en},
		 {FromTo_jp,FromTo_en},
		 {Version_EPmon_jp,Version_EPmon_en},
		 {SelFile_jp,SelFile_en},
		 {StepRunExe_jp,StepRunExe_en},
		 {CurrentStep_jp,CurrentStep_en},
		 {TimeToStepEnd_jp,TimeToStepEnd_en},
		 {TimeToOpeEnd_jp,TimeToOpeEnd_en},
		 {ErrConts_jp,ErrConts_en},
		 {StackTrc_jp,StackTrc_en},
		 {Warning_jp,Warning_en},
		 {Step_jp,Step_en},
		 {Time_HHMMSS_jp,Time_HHMMSS_en},
		 {Temp_Cls_jp,Temp_Cls_en},
		 {Temp_Pri_jp,Temp_Pri_en},
		 {SetTempSet_jp,SetTempSet_en},
		 {GetMesTemp_jp,GetMesTemp_en},
		 {GetTempSet_jp,GetTempSet_en},
		 {TempCtrlStartStop_jp,TempCtrlStartStop_en},
		 {GetStat_jp,GetStat_en},
		 {GetModelName_jp,GetModelName_en},
		 {GetMV_jp,GetMV_en},
		 {ChangeCool_jp,ChangeCool_en},
		 {CoolManCtrl_jp,CoolManCtrl_en},
		 {Peripheral_load_jp,Peripheral_load_en},
		 {SlectDelFile_jp,SlectDelFile_en},
		 {SlectExpFile_jp,SlectExpFile_en},
		 {ChkAllFile_jp,ChkAllFile_en},
		 {UnChkAllFile_jp,UnChkAllFile_en},
		 {TglDate_jp,TglDate_en},
		 {ExeDel_jp,ExeDel_en},
		 {ExeExp_jp,ExeExp_en},
		 {EndProgram_jp,EndProgram_en},
		 {USBVolmEmpty_jp,USBVolmEmpty_en},
		 {AmpuntVolumeExp_jp,AmpuntVolumeExp_en},
		 {ShortUSBVolm_jp,ShortUSBVolm_en},
		 {FinishExp_jp,FinishExp_en},
		 {Notice_jp,Notice_en},
		 {EndDel_jp,EndDel_en},
		 {DelLog_jp,DelLog_en},
		 {SaveData_End_jp,SaveData_End_en},
		 {WaitSecond_jp,WaitSecond_en},
		 {ScrollTime_jp,ScrollTime_en},
		 {ScrollTemp_jp,ScrollTemp_en},
		 {ProgramRunning_jp,ProgramRunning_en},
		 {CanNotMultiple_jp,CanNotMultiple_en},
		 {Exception_jp,Exception_en},
		 {CotctsUs_jp,CotctsUs_en},
		 {SettingRange_jp,SettingRange_en},
		 {TimeItemSnd_jp,TimeItemSnd_en},
		 {NonStr_jp,NonStr_en}
		};
	}

	//strListで指定した文字列を返す
	public string get_string(strList strLang)
	{
		int strLangN;
		int LagN;

		// Reads array2Db at row (int)strLang and column (int)Language, without any bounds check.
		// For example, with English selected (1) and strList.AlarmHis (2), it returns array2Db[2,
		// 1], which is "Alarm History". An enum value cast from an out-of-range number throws
		// IndexOutOfRangeException.
		LagN = (int)Language;
		strLangN = (int)strLang;
		return (array2Db[strLangN, LagN]);
	}

	/// <summary>
	/// Performs the same lookup as get_string(strList), but takes the column as an argument. This
	/// lets one text be fetched in either language without changing the language this instance
	/// holds.
	/// </summary>
	public string get_string(langList lang, strList strLang)
	{
		int strLangN;
		int LagN;

		// The given language replaces the stored one as the column. For example,
		// (langList.Japanese, strList.Close) reads array2Db[3, 0] and returns 閉じる whatever the
		// current setting.
		LagN = (int)lang;
		strLangN = (int)strLang;
		return (array2Db[strLangN, LagN]);
	}

	//言語設定
	public void set_language(langList Language)
	{
		// Stores any langList value as given, including one cast from an out-of-range int. Because
		// get_string(strList) uses the stored value as the column index, such a value makes later
		// get_string(strList) calls throw.
		this.Language = Language;
	}

	//言語設定
	public void set_language(int num)
	{
		// Maps 0 to Japanese and every other number, negative values included, to English. For
		// example, 2 and -1 both give English, so this overload cannot store an out-of-range
		// column.
		Language = (num == 0) ? langList.Japanese : langList.English;
	}

	//言語取得num
	public int get_language_num()
	{
		// Reports 0 only when the stored value is Japanese and 1 for anything else. The result is
		// therefore always a valid column index, even if set_language(langList) stored an
		// out-of-range value.
		return ((int)Language == 0) ? 0 : 1;
	}

	public int get_language_num(string ss)
	{
		// Converts a display name to a language number by exact, case-sensitive comparison. Only
		// 日本語(JP) gives 0. 英語(EN) and any other string, null included, give 1, so unknown names
		// fall back to English and the result fits set_language(int).
		return ss == "日本語(JP)" ? 0 : ss == "英語(EN)" ? 1 : 1;
	}

	//言語取得
	public langList get_language(int num)
	{
		// A pure conversion that uses the same rule as set_language(int): 0 gives Japanese and
		// anything else gives English. It leaves the stored language unchanged.
		if (num != 0)
			return langList.English;
		return langList.Japanese;
	}

	public langList get_language()
	{
		// Returns the stored value as it is. Unlike get_language_num(), it does not fold an
		// out-of-range value to English.
		return Language;
	}
}
