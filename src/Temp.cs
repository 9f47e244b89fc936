/*
 * Drives a temperature controller over a serial port, as a SerialPort subclass, using 13-byte
 * command frames (STX, two command letters, eight data characters, ETX, XOR check byte) and
 * 11-byte parameter frames. Each reading, setting or command method builds its frame and, holding
 * tempLock, writes it and reads the reply through Recieve (inline in ReadWrite). It retries on a
 * missing STX or a NAK, verifies the check byte, and on failure logs the cause and returns early;
 * readers return their cached value. Once ComStart arms the timer, AsyncScan refreshes pv, run
 * state, refrigerator state and alarms, raising Alarm on changes and ComBlackout after six counted
 * timeouts in a row. Most exchanges are also batched into a CSV log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using EPMon;


/// <summary>
/// 温調機の通信ロボットが保有するソフト部品を、カプセル化して作成した温調機のオブジェクトです。
/// </summary>
public class Temp:SerialPort
{
    /// <summary>
    /// 名称:温調機アラーム発生保存処理
    /// 名称：Temperature controller Alarm occurrence save processing
    /// </summary>
    /// <param name="state">温調機状態（アラーム発生、復旧）temperature controller status</param>
    /// <param name="val">アラーム発生、復旧値 alarm occurrence, recovery</param>
    public delegate void AlarmEventHandler(AlarmState state, AlarmSetReset val);
    /// <summary>
    /// 名称:通信断保存処理
    /// 名称：Communication interruption processing
    /// </summary>
    /// <param name="state"></param>
    public delegate void CommunicationBlackoutEventHandler(enumComState state);


    /// <summary>
    /// 名称:アラーム発生保存処理
    /// 名称：Alarm occurrence save processing
    /// </summary>
    public event AlarmEventHandler Alarm;

    //通信断保存処理
    public event CommunicationBlackoutEventHandler ComBlackout;

    /// <summary>
    /// Frame control bytes: requests and replies start with STX and their data ends at ETX, with
    /// the check byte after it. Replies carry ACK or NAK at index 3, and only NAK is tested for.
    /// </summary>
    private const byte STX = 2;
    private const byte ETX = 3;
    private const byte ACK = 6;
    private const byte NAK = 21;
    /// <summary>
    /// SPACE fills the data field of commands whose eight data characters carry no value or only a
    /// final flag character (ML, MD, ST, SR, PL, PM).
    /// </summary>
    private const byte SPACE = 32;
    /// <summary>
    /// 通信断と判定する連続タイムアウト回数
    /// number of continuous timeouts judged as communication blackout
    /// </summary>
    private const int MaxContinuousBlackOutTime = 5;
    /// <summary>
    /// 再送回数
    /// retry count
    /// </summary>
    private const int MaxRetryCnt = 2;

    /// <summary>
    /// アラーム状態
    /// alarm status
    /// </summary>
    private List<AlarmState> lstAlarmState = new List<AlarmState>();
    /// <summary>
    /// 通信周期
    /// communication cycle
    /// </summary>
    private int intervalTime = 1000;
    /// <summary>
    /// 温調機からの測定値、操作量等を監視するスレッド
    /// callback that monitors measurements, status, etc. from the temperature controller
    /// </summary>
    private TimerCallback timerDelegate;

    /// <summary>
    /// [初期化]同期通信用のシグナル
    /// [Initialization] signal for synchronous communication
    /// </summary>
    private AutoResetEvent autoEvent;

    /// <summary>
    /// [初期化]測定値、操作量等を監視するスレッドをタイマで管理
    /// [Initialization] threads that monitor measured values, manipulated variables, etc. managed by a timer
    /// </summary>
    private System.Threading.Timer timer;

    /// <summary>
    /// 温調機の状態（Run or Stop）
    /// the state of the temperature control (Run or Stop)
    /// </summary>
    private TempState state;

    /// <summary>
    /// 通信の状態（start or stop）
    /// communication status (start or stop)
    /// </summary>
    private enumComState comState;

    /// <summary>
    /// [初期化]連続した通信を管理するクラス
    /// [Initialization] class that manages continuous communication
    /// </summary>
    private Lag lag;

    /// <summary>
    /// 連続した通信異常回数
    /// number of continuous communication errors
    /// </summary>
    private int ContinusComErrorCnt = 0;

    /// <summary>
    /// Held around every request/reply exchange, so the timer's AsyncScan and calls from other
    /// threads never interleave bytes on the port. BufferMessage, ExportMessage and the resets of
    /// ContinusComErrorCnt in Recieve all run inside this lock as well.
    /// </summary>
    object tempLock = new object();
    /// <summary>
    /// 最新の測定値
    /// Latest measured value
    /// </summary>
    private float pv;

    /// <summary>
    /// 最新の操作量
    /// Latest manipulated variable
    /// </summary>
    private float mv;

    /// <summary>
    /// 最新の設定温度
    /// Latest set temperature
    /// </summary>
    private float sv;

    /// <summary>
    /// [冷却動作確認]ﾌｧﾝﾓｰﾀ状態変数
    /// [Cooling operation check] Fan motor status variable
    /// </summary>
    private enumRefrigerator refState = enumRefrigerator.Off;

    /// <summary>
    /// [冷却動作確認]ﾊﾞﾙﾌﾞ状態変数
    /// [Cooling operation check] Valve status variable
    /// </summary>
    private enumValveState vstate = enumValveState.Powerful;

    /// <summary>
    /// [モデル確認]モデル名
    /// [Model confirmation] Model name
    /// </summary>
    string modelname = "";

    /// <summary>
    /// Four ASCII '0' characters. They are sent as the data field of every parameter read, and
    /// ReadWrite returns them in place of reply data on every failure, so a failed indexer read
    /// converts to 0, for example "0000" parsed and divided by 10.
    /// </summary>
    byte[] Dunny= new byte[4] { 0x30, 0x30, 0x30, 0x30 };

    /// <summary>
    /// 通信メッセージバッファ
    /// communication message buffer
    /// </summary>
    private List<List<byte>> lstRev = new List<List<byte>>();
    /// <summary>
    /// lstSend, lstRev and lstTime are parallel. Entry i of each holds one exchange's sent frame,
    /// reply bytes and timestamp; BufferMessage appends to all three together and ExportMessage
    /// clears them together.
    /// </summary>
    private List<byte[]> lstSend = new List<byte[]>();
    private List<DateTime> lstTime = new List<DateTime>();

    /// <summary>
    /// 温調機を接続引数付きの事前設定をするコンストラクタです。
    /// The constructor that presets the temperature controller with connection arguments.
    /// </summary>
    /// <param name="lag">多言語　Multilingual</param>
    /// <param name="isConnect">接続状態　Connection status</param>
    public Temp(Lag lag,out bool isConnect)
    {
        // Stored before the try so the catch can use it for the localized disconnect message.
        // ExportMessage later uses it for row labels, the header text and the file encoding name.
        this.lag = lag;
        try
        {
            // Only the port name comes from outside, from BulletinBoard; the other line settings
            // are fixed here to 31250 baud, 8 data bits, two stop bits, no parity and no flow
            // control.
            PortName = BulletinBoard.PortName;
            BaudRate = 31250;
            // ReadTimeout applies to each ReadByte call. A reply trickling in one byte at a time
            // can therefore take far longer than 800 ms in total, but a gap of 800 ms between two
            // bytes throws the TimeoutException each exchange catches.
            ReadTimeout = 800;
            // A write that stays blocked for 800 ms also throws TimeoutException. The reading
            // exchanges count it toward a blackout the same way as a read timeout.
            WriteTimeout = 800;
            DataBits = 8;
            StopBits = System.IO.Ports.StopBits.Two;
            Handshake = System.IO.Ports.Handshake.None;
            Parity = System.IO.Ports.Parity.None;
            // Open is called only when the port is closed. It throws on a bad or busy port name,
            // and that exception lands in the catch below, which reports a failed connection.
            if (!IsOpen)
                Open();



            //--接続確認     
            if (ConnectionCheck())
            {
                // ConnectionCheck returns true only after it has parsed a PV reply, so pv already
                // holds a measurement when the caller sees isConnect true.
                isConnect = true;
                // The callback and the event are created only on a successful connection.
                // AsyncScan receives autoEvent as its state argument but works through the field.
                timerDelegate = new TimerCallback(AsyncScan);
                // Set while no scan is running: AsyncScan clears it for its run, and ComStop waits
                // on it.
                autoEvent = new AutoResetEvent(true);
                // The timer is created disarmed, with due time and period both Infinite. Nothing
                // is polled until ComStart arms it with intervalTime.
                timer = new System.Threading.Timer(timerDelegate, autoEvent, Timeout.Infinite, Timeout.Infinite);


            }
            else
            {
                // The message box closes itself after 5000 ms, then the port is closed. On this
                // path timer and autoEvent stay null, so ComStart and ComStop require a
                // construction that reported isConnect true.
                MessageBoxTimeout.Show(lag.get_string(Lag.strList.DisConnected), "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, 5000);
                Close();
                isConnect = false;
            }
        }
        catch (Exception)
        {
            // Exceptions from the port setup or from Open end here with the same timed message, a
            // closed port and isConnect false.
            MessageBoxTimeout.Show(lag.get_string(Lag.strList.DisConnected), "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, 5000);
            Close();
            isConnect = false;
        }
        // The log file name is the current time text with ':' and '/' replaced by '_', placed
        // under PathName.Debug with a .csv extension. It is set on both success and failure, and
        // one instance writes all its batches to that one file.
        FileName = DateTime.Now.ToString();
        FileName = FileName.Replace(":","_");
        FileName = FileName.Replace("/", "_");
        FileName = PathName.Debug + FileName + ".csv";
    }
    string FileName;

    /// <summary>
    /// On finalization the timer is disarmed, the thread sleeps 500 ms so a callback already in
    /// progress can end, and then the timer is disposed and the port closed. The null check covers
    /// a failed construction, where no timer exists.
    /// </summary>
    ~Temp()
    {
        if (timer != null)
        {
            timer.Change(Timeout.Infinite, Timeout.Infinite);
            Thread.Sleep(500);
            timer.Dispose();
        }
        Close();

    }

    /// <summary>
    /// 温調機と接続をします。
    /// </summary>
    /// <returns>接続成功:True、接続失敗:False</returns>
    private bool ConnectionCheck()
    {
        // Each attempt is timed for the debug log. The stopwatch is reset before every retry, so
        // each logged time covers a single attempt rather than the whole exchange.
        Stopwatch sw = new Stopwatch();
        sw.Start();
        int eventCnt = 0;
        List<byte> recieveMessage = new List<byte>();
        string val = "";
        // PV request: STX, 'P', 'V', eight '0' data characters, ETX, check byte. Worked check
        // byte: 0x02 ^ 0x50 ^ 0x56 = 0x04, the eight 0x30 bytes cancel in pairs, and ^ 0x03 gives
        // 0x07.
        byte[] mes = new byte[13];
        mes[0] = STX;
        mes[1] = Convert.ToByte('P');
        mes[2] = Convert.ToByte('V');
        mes[3] = Convert.ToByte('0');
        mes[4] = Convert.ToByte('0');
        mes[5] = Convert.ToByte('0');
        mes[6] = Convert.ToByte('0');
        mes[7] = Convert.ToByte('0');
        mes[8] = Convert.ToByte('0');
        mes[9] = Convert.ToByte('0');
        mes[10] = Convert.ToByte('0');
        mes[11] = ETX;
        // CalcBCC stops at ETX, so mes[12] still being 0 at this point has no effect on the
        // result.
        mes[12] = CalcBCC(mes);
        // tempLock is held for the whole retry loop, so no other exchange can write between this
        // request and the reply it waits for.
        lock (tempLock)
        {
            try
            {
                while (true)
                {
                    // Each pass resends the whole request. Recieve then blocks on ReadByte until
                    // ETX and the check byte arrive, or throws TimeoutException after 800 ms
                    // without a byte.
                    Write(mes, 0, mes.Length);
                    Recieve(ref recieveMessage);
                    // Recieve restarts the list at every STX, so index 0 differs from STX only
                    // when no STX arrived before ETX. eventCnt counts these bad starts and NAKs
                    // together.
                    if (recieveMessage[0] != STX) //STXを受信できないコマンドレスポンスエラー
                    {
                        sw.Stop();
                        CustomDebug.Print("接続確認,notStartSTX", sw.ElapsedMilliseconds, recieveMessage);
                        eventCnt++;

                        // A bad start is retried while eventCnt is 1 or 2. On the third, retrying
                        // stops and the same frame goes on to the NAK and check-byte tests.
                        if (eventCnt <= MaxRetryCnt)
                        {
                            recieveMessage.Clear();
                            // Dropping whatever bytes are still waiting means the resent request's
                            // reply is read from an empty input buffer.
                            DiscardInBuffer();
                            sw.Reset();
                            sw.Start();
                            continue;
                        }
                    }
                    // For a NAK, the three characters at indices 4 to 6 are the controller's error
                    // code.
                    if (recieveMessage[3] == NAK)
                    {
                        sw.Stop();
                        CustomDebug.Print("接続確認,NAK", sw.ElapsedMilliseconds, recieveMessage);
                        eventCnt++;

                        // This test uses > while the other exchanges use >=. Here, with only NAKs
                        // arriving, the first two are retried and the third is decoded.
                        if (eventCnt > MaxRetryCnt)
                        {
                            sw.Stop();
                            // The three code characters are joined and parsed as a decimal int, so
                            // "010" becomes 10 and "100" becomes 100. A non-digit code throws
                            // FormatException, which the catch below handles.
                            string slvErr = Convert.ToChar(recieveMessage[4]).ToString()
                                + Convert.ToChar(recieveMessage[5]).ToString()
                                + Convert.ToChar(recieveMessage[6]).ToString();
                            // Only the five listed codes end the exchange. Any other value leaves
                            // the switch, and the frame falls through to the check-byte test.
                            switch (Convert.ToInt32(slvErr))
                            {
                                case 0:
                                    CustomDebug.Print("接続確認," + ComAlarm.BccErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return false;
                                case 1:
                                    CustomDebug.Print("接続確認," + ComAlarm.DataFormatErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return false;
                                case 10:
                                    CustomDebug.Print("接続確認," + ComAlarm.CommandError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return false;
                                case 11:
                                    CustomDebug.Print("接続確認," + ComAlarm.NotStartSTX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return false;
                                case 100:
                                    CustomDebug.Print("接続確認," + ComAlarm.NotEndETX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return false;
                            }
                        }
                        else
                        {
                            // A NAK below the limit is retried like a bad start: clear the partial
                            // reply, flush the input, reset the timer and resend.
                            recieveMessage.Clear();
                            DiscardInBuffer();
                            sw.Reset();
                            sw.Start();
                            continue;
                        }
                    }
                    // The received check byte is the last element. CalcBCC over the list XORs STX
                    // through ETX and applies the same 0x11/0x13 rule, so a match means the frame
                    // arrived as sent.
                    if (recieveMessage[recieveMessage.Count - 1] != CalcBCC(recieveMessage))
                    {
                        CustomDebug.Print("接続確認," + ComAlarm.BccErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                        return false;
                    }
                    else
                    {
                        {
                            // PV replies carry the value as eight characters at indices 4 to 11,
                            // after STX, the two command letters and the ACK/NAK byte. For
                            // example, "000025.5" parses to 25.5; Convert.ToSingle uses the
                            // current culture.
                            for (int i = 4; i < 12; i++)
                            {
                                val += Convert.ToChar(recieveMessage[i]).ToString();
                            }
                            pv = Convert.ToSingle(val);
                            break;
                        }
                    }
                }
            }
            catch (TimeoutException)
            {
                sw.Stop();
                CustomDebug.Print("接続確認," + ComAlarm.TimeoutError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                // ContinusComErrorCnt is shared by all exchanges. Recieve clears it on every reply
                // frame, so the sixth timeout in a row fires ComBlackout.
                ContinusComErrorCnt++;
                if (ContinusComErrorCnt > MaxContinuousBlackOutTime)
                {
                    ContinusComErrorCnt = 0;
                    comState = enumComState.Stop;
                    // ComBlackout is raised with Stop and comState becomes Stop, but the timer is
                    // not disarmed here. Any scheduled scans keep running until ComStop.
                    ComBlackout(comState);
                }
                return false;
            }
            catch (FormatException)
            {
                sw.Stop();
                // FormatException comes from parsing either the NAK error code or the value text.
                // In both cases pv keeps its previous value.
                CustomDebug.Print("接続確認," + ComAlarm.DataFormatErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                return false;
            }
            catch
            {
                sw.Stop();
                // Anything else is logged as OtherError, such as an index past the end of a short
                // reply, or an exception from a ComBlackout call.
                CustomDebug.Print("接続確認," + ComAlarm.OtherError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                return false;
            }
            finally
            {
                // The finally runs on every return above as well as after the break, and flushes
                // leftover input while the port is open. This exchange is not added to the CSV
                // buffer.
                if (IsOpen)
                {
                    DiscardInBuffer();
                    sw.Stop();
                }
            }
            // Reached only through the break, after pv was parsed.
            return true;
        }
    }
    /// <summary>
    /// 温調機からの返事を取得します。
    /// Gets the answer from the temperature controller.
    /// </summary>
    /// <param name="recieveMessage">受信文字型の引き渡し変数　Passing the received character type</param>
    private void Recieve(ref List<byte> recieveMessage)
    {
        // index is the position of the next byte to fold into the running XOR. It is reset
        // together with the list whenever STX arrives. Example: noise 0x41, then STX, 'P', and so
        // on; 0x41 is added, the STX clears the list, and calc covers STX through ETX only.
        int index = 0;
        byte calc = 0x00;
        do
        {
            // ReadByte throws TimeoutException after ReadTimeout with no byte. Nothing here
            // catches it, so it reaches the calling exchange's catch.
            recieveMessage.Add(Convert.ToByte(ReadByte()));
            if (recieveMessage[recieveMessage.Count - 1] == STX) //STXを受信したら先頭から取り直す
            {
                recieveMessage.Clear();
                recieveMessage.Add(STX);
                index = 0;
                calc = 0x00;
            }
            calc = (byte)(calc ^ recieveMessage[index]);
            index++;
        } while (recieveMessage[index - 1] != ETX);
        //ESC対策
        if (calc == 0x11)
        {
            // When the XOR through ETX is 0x11 or 0x13, the check byte is taken as that value plus
            // one and appended without reading a byte, which matches CalcBCC's bump. Otherwise the
            // sender's check byte is read.
            recieveMessage.Add((byte)0x12);
        }
        else if (calc == 0x13)
        {
            recieveMessage.Add((byte)0x14);
        }
        //ESCでないならBCCをそのまま読む
        else
        {
            // In every branch the list ends with exactly one check byte after ETX, which is what
            // callers compare against CalcBCC.
            recieveMessage.Add(Convert.ToByte(ReadByte()));
        }
        // A whole frame came back, so the timeouts counted so far were not in a row.
        ContinusComErrorCnt = 0;
    }

    /// <summary>
    /// [監視]アラーム状態を取得する。
    /// [Monitoring] Get alarm status.
    /// </summary>
    public List<AlarmState> AlarmStates
    {
        get
        {
            // Returns the live list, not a copy. A caller therefore sees the additions and
            // removals ScanState makes from the timer thread, including while it is iterating.
            return lstAlarmState;
        }
    }

    /// <summary>
    /// [冷却動作確認]強弱ﾊﾞﾙﾌﾞ状態 改造冷却対応
    /// [Cooling operation confirmation] Strong/weak valve state, modified cooling support
    /// </summary>
    public enumValveState ValveState
    {
        get
        {
            // Written only by the MV getter, from byte 4 of its reply. It keeps its initial
            // Powerful until an MV reply with a matching check byte arrives.
            return vstate;
        }
    }

    /// <summary>
    /// [監視]操作量MVを取得する。
    /// [Monitoring] Get the manipulated variable MV.
    /// </summary>
    public float MV
    {
        get
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            int eventCnt = 0;
            List<byte> recieveMessage = new List<byte>();
            string val = "";
            // MV request: the same frame shape as PV with command letters 'M' and 'V'.
            byte[] mes = new byte[13];
            mes[0] = STX;
            mes[1] = Convert.ToByte('M');
            mes[2] = Convert.ToByte('V');
            mes[3] = Convert.ToByte('0');
            mes[4] = Convert.ToByte('0');
            mes[5] = Convert.ToByte('0');
            mes[6] = Convert.ToByte('0');
            mes[7] = Convert.ToByte('0');
            mes[8] = Convert.ToByte('0');
            mes[9] = Convert.ToByte('0');
            mes[10] = Convert.ToByte('0');
            mes[11] = ETX;
            mes[12] = CalcBCC(mes);
            lock (tempLock)
            {
                try
                {
                    while (true)
                    {
                        Write(mes, 0, mes.Length);
                        Recieve(ref recieveMessage);
                        if (recieveMessage[0] != STX) //STXを受信できないコマンドレスポンスエラー
                        {
                            sw.Stop();
                            CustomDebug.Print("操作量取得,notStartSTX", sw.ElapsedMilliseconds, recieveMessage);
                            eventCnt++;

                            if (eventCnt <= MaxRetryCnt)
                            {
                                recieveMessage.Clear();
                                DiscardInBuffer();
                                sw.Reset();
                                sw.Start();
                                continue;
                            }
                        }
                        if (recieveMessage[3] == NAK)
                        {
                            sw.Stop();
                            CustomDebug.Print("操作量取得,NAK", sw.ElapsedMilliseconds, recieveMessage);
                            eventCnt++;

                            // The second NAK ends the exchange. Because a bad start counted
                            // earlier also raises eventCnt, a bad start followed by one NAK ends
                            // it too.
                            if (eventCnt >= MaxRetryCnt)
                            {
                                sw.Stop();
                                string slvErr = Convert.ToChar(recieveMessage[4]).ToString()
                                    + Convert.ToChar(recieveMessage[5]).ToString()
                                    + Convert.ToChar(recieveMessage[6]).ToString();
                                switch (Convert.ToInt32(slvErr))
                                {
                                    case 0:
                                        CustomDebug.Print("操作量取得," + ComAlarm.BccErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                        // Every failure path returns the previous mv, so a caller
                                        // cannot tell a fresh reading from a stale one by the
                                        // value alone.
                                        return mv;
                                    case 1:
                                        CustomDebug.Print("操作量取得," + ComAlarm.DataFormatErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                        return mv;
                                    case 10:
                                        CustomDebug.Print("操作量取得," + ComAlarm.CommandError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                        return mv;
                                    case 11:
                                        CustomDebug.Print("操作量取得," + ComAlarm.NotStartSTX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                        return mv;
                                    case 100:
                                        CustomDebug.Print("操作量取得," + ComAlarm.NotEndETX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                        return mv;
                                }
                            }
                            else
                            {
                                recieveMessage.Clear();
                                DiscardInBuffer();
                                sw.Reset();
                                sw.Start();
                                continue;
                            }
                        }
                        if (recieveMessage[recieveMessage.Count - 1] != CalcBCC(recieveMessage))
                        {
                            sw.Stop();
                            CustomDebug.Print("操作量取得," + ComAlarm.BccErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                            return mv;
                        }
                        else
                        {
                            {
                                // MV replies carry a state byte at index 4 and a seven-character
                                // value at indices 5 to 11; for example "00050.0" parses to 50.
                                for (int i = 5; i < 12; i++)
                                {
                                    val += Convert.ToChar(recieveMessage[i]).ToString();
                                }

                                //---冷却動作：：temperature controll
                                this.vstate = (enumValveState)recieveMessage[4];

                                mv = Convert.ToSingle(val);
                                break;
                            }
                        }
                    }
                }
                catch (TimeoutException)
                {
                    sw.Stop();
                    CustomDebug.Print("操作量取得," + ComAlarm.TimeoutError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                    ContinusComErrorCnt++;

                    if (ContinusComErrorCnt > MaxContinuousBlackOutTime)
                    {
                        ContinusComErrorCnt = 0;
                        comState = enumComState.Stop;
                        ComBlackout(comState);
                    }
                    return mv;
                }
                catch (FormatException)
                {
                    sw.Stop();
                    CustomDebug.Print("操作量取得," + ComAlarm.DataFormatErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                    return mv;
                }
                catch
                {
                    sw.Stop();
                    CustomDebug.Print("操作量取得," + ComAlarm.OtherError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                    return mv;
                }
                finally
                {
                    if (IsOpen)
                    {
                        DiscardInBuffer();
                        // Unlike ConnectionCheck, this exchange is queued for the CSV log.
                        // BufferMessage keeps mes and this reply list itself, and writes the file
                        // when the entry it adds is the sixtieth.
                        BufferMessage(mes, recieveMessage);
                        sw.Stop();
                    }
                }

            }
            // The value was parsed inside the try, so text that does not parse returns the last mv;
            // failure paths have already returned.
            return mv;
        }
    }
    /// <summary>
    /// [監視、設定]設定温度SVを取得する。
    /// [Monitoring and setting] Acquire the set temperature SV.
    /// </summary>
    public float SV
    {
        get
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            int eventCnt = 0;
            List<byte> recieveMessage = new List<byte>();
            string val = "";
            // Reading the set temperature uses command letters 'S' and 'G'. Writing it in the
            // setter below uses 'S' and 'V'.
            byte[] mes = new byte[13];
            mes[0] = STX;
            mes[1] = Convert.ToByte('S');
            mes[2] = Convert.ToByte('G');
            mes[3] = Convert.ToByte('0');
            mes[4] = Convert.ToByte('0');
            mes[5] = Convert.ToByte('0');
            mes[6] = Convert.ToByte('0');
            mes[7] = Convert.ToByte('0');
            mes[8] = Convert.ToByte('0');
            mes[9] = Convert.ToByte('0');
            mes[10] = Convert.ToByte('0');
            mes[11] = ETX;
            mes[12] = CalcBCC(mes);
            lock (tempLock)
            {
                try
                {
                    while (true)
                    {
                        Write(mes, 0, mes.Length);
                        Recieve(ref recieveMessage);
                        if (recieveMessage[0] != STX) //STXを受信できないコマンドレスポンスエラー
                        {
                            sw.Stop();
                            CustomDebug.Print("操作量取得,notStartSTX", sw.ElapsedMilliseconds, recieveMessage);
                            eventCnt++;

                            if (eventCnt <= MaxRetryCnt)
                            {
                                recieveMessage.Clear();
                                DiscardInBuffer();
                                sw.Reset();
                                sw.Start();
                                continue;
                            }
                        }
                        if (recieveMessage[3] == NAK)
                        {
                            sw.Stop();
                            CustomDebug.Print("設定値取得,NAK", sw.ElapsedMilliseconds, recieveMessage);
                            eventCnt++;

                            if (eventCnt >= MaxRetryCnt)
                            {
                                sw.Stop();
                                string slvErr = Convert.ToChar(recieveMessage[4]).ToString()
                                    + Convert.ToChar(recieveMessage[5]).ToString()
                                    + Convert.ToChar(recieveMessage[6]).ToString();
                                switch (Convert.ToInt32(slvErr))
                                {
                                    case 0:
                                        CustomDebug.Print("設定値取得," + ComAlarm.BccErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                        return sv;
                                    case 1:
                                        CustomDebug.Print("設定値取得," + ComAlarm.DataFormatErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                        return sv;
                                    case 10:
                                        CustomDebug.Print("設定値取得," + ComAlarm.CommandError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                        return sv;
                                    case 11:
                                        CustomDebug.Print("設定値取得," + ComAlarm.NotStartSTX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                        return sv;
                                    case 100:
                                        CustomDebug.Print("設定値取得," + ComAlarm.NotEndETX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                        return sv;
                                }
                            }
                            else
                            {
                                recieveMessage.Clear();
                                DiscardInBuffer();
                                sw.Reset();
                                sw.Start();
                                continue;
                            }
                        }
                        if (recieveMessage[recieveMessage.Count - 1] != CalcBCC(recieveMessage))
                        {
                            sw.Stop();
                            CustomDebug.Print("設定値取得," + ComAlarm.BccErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                            return sv;
                        }
                        else
                        {
                            {
                                // Same eight-character layout as PV at indices 4 to 11. sv is
                                // replaced only when the check byte matched and the text parsed.
                                for (int i = 4; i < 12; i++)
                                {
                                    val += Convert.ToChar(recieveMessage[i]).ToString();
                                }
                                sv = Convert.ToSingle(val);
                                break;
                            }
                        }
                    }
                }
                catch (TimeoutException)
                {
                    sw.Stop();
                    CustomDebug.Print("設定値取得," + ComAlarm.TimeoutError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                    ContinusComErrorCnt++;

                    if (ContinusComErrorCnt > MaxContinuousBlackOutTime)
                    {
                        ContinusComErrorCnt = 0;
                        comState = enumComState.Stop;
                        ComBlackout(comState);
                    }
                    return sv;
                }
                catch (FormatException)
                {
                    sw.Stop();
                    CustomDebug.Print("設定値取得," + ComAlarm.DataFormatErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                    return sv;
                }
                catch
                {
                    sw.Stop();
                    CustomDebug.Print("設定値取得," + ComAlarm.OtherError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                    return sv;
                }
                finally
                {
                    if (IsOpen)
                    {
                        DiscardInBuffer();
                        BufferMessage(mes, recieveMessage);
                        sw.Stop();
                    }
                }
            }
            // Returns the new sv after a good reply, or the previous one after any failure.
            return sv;
        }
        set
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            int eventCnt = 0;
            List<byte> recieveMessage = new List<byte>();
            // SingleToByteArray gives eight ASCII characters with one decimal, which fill data
            // positions 3 to 10. For example, 25.5 becomes "000025.5" and -5.5 becomes "-00005.5".
            byte[] val = SingleToByteArray(value);
            byte[] mes = new byte[13];
            mes[0] = STX;
            mes[1] = Convert.ToByte('S');
            mes[2] = Convert.ToByte('V');
            mes[3] = val[0];
            mes[4] = val[1];
            mes[5] = val[2];
            mes[6] = val[3];
            mes[7] = val[4];
            mes[8] = val[5];
            mes[9] = val[6];
            mes[10] = val[7];
            mes[11] = ETX;
            mes[12] = CalcBCC(mes);
            lock (tempLock)
            {
                try
                {
                    while (true)
                    {
                        Write(mes, 0, mes.Length);
                        Recieve(ref recieveMessage);
                        if (recieveMessage[0] != STX) //STXを受信できないコマンドレスポンスエラー
                        {
                            sw.Stop();
                            CustomDebug.Print("操作量取得,notStartSTX", sw.ElapsedMilliseconds, recieveMessage);
                            eventCnt++;

                            if (eventCnt <= MaxRetryCnt)
                            {
                                recieveMessage.Clear();
                                DiscardInBuffer();
                                sw.Reset();
                                sw.Start();
                                continue;
                            }
                        }
                        if (recieveMessage[3] == NAK)
                        {
                            sw.Stop();
                            CustomDebug.Print("設定値設定,NAK", sw.ElapsedMilliseconds, recieveMessage);
                            eventCnt++;

                            if (eventCnt >= MaxRetryCnt)
                            {
                                sw.Stop();
                                string slvErr = Convert.ToChar(recieveMessage[4]).ToString()
                                    + Convert.ToChar(recieveMessage[5]).ToString()
                                    + Convert.ToChar(recieveMessage[6]).ToString();
                                switch (Convert.ToInt32(slvErr))
                                {
                                    case 0:
                                        CustomDebug.Print("設定値設定," + ComAlarm.BccErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                        return;
                                    case 1:
                                        CustomDebug.Print("設定値設定," + ComAlarm.DataFormatErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                        return;
                                    case 10:
                                        CustomDebug.Print("設定値設定," + ComAlarm.CommandError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                        return;
                                    case 11:
                                        CustomDebug.Print("設定値設定," + ComAlarm.NotStartSTX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                        return;
                                    case 100:
                                        CustomDebug.Print("設定値設定," + ComAlarm.NotEndETX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                        return;
                                }
                            }
                            else
                            {
                                recieveMessage.Clear();
                                DiscardInBuffer();
                                sw.Reset();
                                sw.Start();
                                continue;
                            }
                        }
                        // A matching check byte ends the loop. The reply content is not parsed or
                        // compared with value, and sv is not updated; reading SV afterwards
                        // queries the controller's actual value.
                        if (recieveMessage[recieveMessage.Count - 1] != CalcBCC(recieveMessage))
                        {
                            CustomDebug.Print("設定値設定," + ComAlarm.BccErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                            return;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                catch (TimeoutException)
                {
                    sw.Stop();
                    CustomDebug.Print("設定値設定," + ComAlarm.TimeoutError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                    ContinusComErrorCnt++;

                    if (ContinusComErrorCnt > MaxContinuousBlackOutTime)
                    {
                        ContinusComErrorCnt = 0;
                        comState = enumComState.Stop;
                        ComBlackout(comState);
                    }
                    return;
                }
                catch (FormatException)
                {
                    sw.Stop();
                    CustomDebug.Print("設定値設定," + ComAlarm.DataFormatErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                    return;
                }
                catch
                {
                    sw.Stop();
                    CustomDebug.Print("設定値設定," + ComAlarm.OtherError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                    return;
                }
                finally
                {
                    if (IsOpen)
                    {
                        // This write is flushed but not added to the CSV buffer.
                        DiscardInBuffer();
                        sw.Stop();
                    }
                }
            }

        }
    }

    /// <summary>
    /// [監視]モデル名を取得する。
    /// [Monitoring] Get the model name.
    /// </summary>
    public string ModelName
    {
        get
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            int eventCnt = 0;
            string val = "";
            List<byte> recieveMessage = new List<byte>();
            // ML request: eight spaces as data.
            byte[] mes = new byte[13];
            mes[0] = STX;
            mes[1] = Convert.ToByte('M');
            mes[2] = Convert.ToByte('L');
            mes[3] = SPACE;
            mes[4] = SPACE;
            mes[5] = SPACE;
            mes[6] = SPACE;
            mes[7] = SPACE;
            mes[8] = SPACE;
            mes[9] = SPACE;
            mes[10] = SPACE;
            mes[11] = ETX;
            mes[12] = CalcBCC(mes);
            lock (tempLock)
            {
                try
                {
                    while (true)
                    {
                        Write(mes, 0, mes.Length);
                        Recieve(ref recieveMessage);
                        if (recieveMessage[0] != STX) //STXを受信できないコマンドレスポンスエラー
                        {
                            sw.Stop();
                            CustomDebug.Print("モデル名取得,notStartSTX", sw.ElapsedMilliseconds, recieveMessage);
                            eventCnt++;

                            if (eventCnt <= MaxRetryCnt)
                            {
                                recieveMessage.Clear();
                                DiscardInBuffer();
                                sw.Reset();
                                sw.Start();
                                continue;
                            }
                        }
                        if (recieveMessage[3] == NAK)
                        {
                            sw.Stop();
                            CustomDebug.Print("モデル名取得,NAK" + sw.ElapsedMilliseconds, sw.ElapsedMilliseconds, recieveMessage);
                            eventCnt++;

                            if (eventCnt >= MaxRetryCnt)
                            {
                                sw.Stop();
                                string slvErr = Convert.ToChar(recieveMessage[4]).ToString()
                                    + Convert.ToChar(recieveMessage[5]).ToString()
                                    + Convert.ToChar(recieveMessage[6]).ToString();
                                switch (Convert.ToInt32(slvErr))
                                {
                                    case 0:
                                        CustomDebug.Print("モデル名取得," + ComAlarm.BccErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                        return modelname;
                                    case 1:
                                        CustomDebug.Print("モデル名取得," + ComAlarm.DataFormatErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                        return modelname;
                                    case 10:
                                        CustomDebug.Print("モデル名取得," + ComAlarm.CommandError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                        return modelname;
                                    case 11:
                                        CustomDebug.Print("モデル名取得," + ComAlarm.NotStartSTX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                        return modelname;
                                    case 100:
                                        CustomDebug.Print("モデル名取得," + ComAlarm.NotEndETX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                        return modelname;
                                }
                            }
                            else
                            {
                                recieveMessage.Clear();
                                DiscardInBuffer();
                                sw.Reset();
                                sw.Start();
                                continue;
                            }
                        }
                        if (recieveMessage[recieveMessage.Count - 1] != CalcBCC(recieveMessage))
                        {
                            CustomDebug.Print("モデル名取得," + ComAlarm.BccErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                            return modelname;
                        }
                        else
                        {
                            // Collects characters from index 4 up to ETX or index 15, whichever
                            // comes first. A five-character name with ETX at index 9 yields those
                            // five characters.
                            for (int i = 4; i < 16; i++)
                            {
                                if (recieveMessage[i] == ETX)
                                {
                                    break;
                                }
                                else
                                {
                                    val += Convert.ToChar(recieveMessage[i]).ToString();
                                }
                            }
                            break;
                        }
                    }
                }
                catch (TimeoutException)
                {
                    sw.Stop();
                    CustomDebug.Print("モデル名取得," + ComAlarm.TimeoutError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                    ContinusComErrorCnt++;

                    if (ContinusComErrorCnt > MaxContinuousBlackOutTime)
                    {
                        ContinusComErrorCnt = 0;
                        comState = enumComState.Stop;
                        ComBlackout(comState);
                    }
                    return modelname;
                }
                catch (FormatException)
                {
                    sw.Stop();
                    CustomDebug.Print("モデル名取得," + ComAlarm.DataFormatErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                    return modelname;
                }
                catch
                {
                    sw.Stop();
                    CustomDebug.Print("モデル名取得," + ComAlarm.OtherError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                    return modelname;
                }
                finally
                {
                    if (IsOpen)
                    {
                        DiscardInBuffer();
                        BufferMessage(mes, recieveMessage);
                        sw.Stop();
                    }
                }
            }

            // modelname changes only here, after a good reply, and every failure path returns the
            // previous name, which starts as empty. ScanState reads the model prefix from
            // BulletinBoard.ModelName, not from this cache.
            modelname = val;
            return val;
        }
    }

    /// <summary>
    /// 温調機から取得した最新の測定値を返す。
    /// Returns the latest measured value acquired from the temperature controller.
    /// </summary>
    public float PV
    {
        get {
            // Returns the cached pv without serial traffic. pv changes only in ConnectionCheck and
            // ScanPV, so it is refreshed only while the timer is running.
            return pv;
        }
    }

    /// <summary>
    /// [制御]通信を再開する。
    /// [Control] Resume communication.
    /// </summary>
    public void ComStart()
    {
        // Reopens the port if it was closed. Then the timer is armed so the first AsyncScan runs
        // one interval from now and repeats every intervalTime ms.
        if (!IsOpen)
            Open();
        timer.Change(intervalTime, intervalTime);
        // Set after arming; the Interval setter checks it to decide whether to re-arm the timer.
        comState = enumComState.Run;
    }

    /// <summary>
    /// [制御]通信を中止する。
    /// [Control] Stop communication.
    /// </summary>
    public void ComStop()
    {
        // Disarming prevents new callbacks but does not interrupt a scan already running.
        timer.Change(Timeout.Infinite, Timeout.Infinite);
        // After disarming the timer, this waits on autoEvent for a scan still running, at most one
        // interval, before reporting Stop.
        autoEvent.WaitOne(intervalTime, false);
        // The port stays open, so a later ComStart can resume without reopening it.
        comState = enumComState.Stop;
    }

    /// <summary>
    /// 通信の状態をplc.tempに渡す。
    /// Pass the communication status to plc.temp.
    /// </summary>
    public enumComState ComState
    {
        get
        {
            // Run after ComStart. Stop after ComStop, or after a blackout raised by any of the
            // counting read exchanges.
            return comState;
        }
    }
    /// <summary>
    /// Stopはプロダクティブ運転中でも無条件に実行されるため、
    /// 温調機のStopSWを押された場合状態把握はできない。
    /// StateプロパティはStartコマンド実行時のモードを返す。
    /// 新たにStartかStopのコマンドを送信しないと、このプロパティは更新されない。
    ///
    /// Since Stop is unconditionally executed even during productive operation,
    /// If the temperature controller StopSW is pressed, the state cannot be grasped.
    /// The State property returns the mode when the Start command is executed.
    /// Unless a new Start or Stop command is sent, this property will not be updated.
    /// </summary>
    public TempState State
    {
        get { 
            // Set by StartStop after an MD reply with a matching check byte, and also by ScanState
            // from byte 11 of each status reply. While scanning runs, State therefore follows the
            // controller's reported run state.
            return state; 
        }
    }
    /// <summary>
    /// [Control]温調機の運転開始
    /// [Control]Start temperature controller operation
    /// </summary>
    public void Start()
    {
        // StartStop reports no outcome, so CtrlStartTime is stamped even when the MD command was
        // not acknowledged.
        StartStop(TempState.Run);
        BulletinBoard.CtrlStartTime = System.DateTime.Now;
    }
    /// <summary>
    /// [Control]温調機の運転停止
    /// [Control]Stop the operation of temperature controller
    /// </summary>
    public void Stop()
    {
        StartStop(TempState.Stop);
    }
    /// <summary>
    /// [制御]装置の運転開始・停止
    /// [Control] Equipment operation start / stop
    /// </summary>
    //待ち条件なし
    private void StartStop(TempState st)
    {
        Stopwatch sw = new Stopwatch();
        sw.Start();
        int eventCnt = 0;
        List<byte> recieveMessage = new List<byte>();
        // MD frame: seven spaces, then '1' for Run or '0' for Stop at position 10.
        byte[] mes = new byte[13];
        mes[0] = STX;
        mes[1] = Convert.ToByte('M');
        mes[2] = Convert.ToByte('D');
        mes[3] = SPACE;
        mes[4] = SPACE;
        mes[5] = SPACE;
        mes[6] = SPACE;
        mes[7] = SPACE;
        mes[8] = SPACE;
        mes[9] = SPACE;
        if (st == TempState.Run)
        {
            mes[10] = Convert.ToByte('1');
        }
        else
        {
            mes[10] = Convert.ToByte('0');
        }
        mes[11] = ETX;
        mes[12] = CalcBCC(mes);
        // The retry, NAK and check-byte rules match those of the reading exchanges. Two bad
        // replies end the exchange.
        lock (tempLock)
        {
            try
            {
                while (true)
                {
                    Write(mes, 0, mes.Length);
                    Recieve(ref recieveMessage);
                    if (recieveMessage[0] != STX) //STXを受信できないコマンドレスポンスエラー
                    {
                        sw.Stop();
                        CustomDebug.Print("運転開始・停止,notStartSTX", sw.ElapsedMilliseconds, recieveMessage);
                        eventCnt++;

                        if (eventCnt <= MaxRetryCnt)
                        {
                            recieveMessage.Clear();
                            DiscardInBuffer();
                            sw.Reset();
                            sw.Start();
                            continue;
                        }
                    }
                    if (recieveMessage[3] == NAK)
                    {
                        sw.Stop();
                        CustomDebug.Print("運転開始・停止,NAK", sw.ElapsedMilliseconds, recieveMessage);
                        eventCnt++;

                        if (eventCnt >= MaxRetryCnt)
                        {
                            sw.Stop();
                            string slvErr = Convert.ToChar(recieveMessage[4]).ToString()
                                + Convert.ToChar(recieveMessage[5]).ToString()
                                + Convert.ToChar(recieveMessage[6]).ToString();
                            switch (Convert.ToInt32(slvErr))
                            {
                                case 0:
                                    CustomDebug.Print("運転開始・停止," + ComAlarm.BccErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 1:
                                    CustomDebug.Print("運転開始・停止," + ComAlarm.DataFormatErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 10:
                                    CustomDebug.Print("運転開始・停止," + ComAlarm.CommandError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 11:
                                    CustomDebug.Print("運転開始・停止," + ComAlarm.NotStartSTX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 100:
                                    CustomDebug.Print("運転開始・停止," + ComAlarm.NotEndETX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                            }
                        }
                        else
                        {
                            recieveMessage.Clear();
                            DiscardInBuffer();
                            sw.Reset();
                            sw.Start();
                            continue;
                        }
                    }
                    if (recieveMessage[recieveMessage.Count - 1] != CalcBCC(recieveMessage))
                    {
                        CustomDebug.Print("運転開始・停止," + ComAlarm.BccErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                        return;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (TimeoutException)
            {
                sw.Stop();
                CustomDebug.Print("運転開始・停止," + ComAlarm.TimeoutError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                // Timeouts here are logged but not counted toward ContinusComErrorCnt, so a
                // failing Start or Stop never raises ComBlackout.
                return;
            }
            catch (FormatException)
            {
                sw.Stop();
                CustomDebug.Print("運転開始・停止," + ComAlarm.DataFormatErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                return;
            }
            catch
            {
                sw.Stop();
                CustomDebug.Print("運転開始・停止," + ComAlarm.OtherError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                return;
            }
            finally
            {
                if (IsOpen)
                {
                    DiscardInBuffer();
                    // Queued for the CSV log; ExportMessage labels MD rows with TempCtrlStartStop.
                    BufferMessage(mes, recieveMessage);
                    sw.Stop();
                }
            }
        }
        // Reached only when the loop ended through the break, that is, after a reply with a
        // matching check byte. Every error path returns before this line, leaving state unchanged.
        state = st;
    }


    /// <summary>
    /// Sends the SR command with the enumHeaterOrComp value cast to one byte at data position 10.
    /// The enum's underlying values therefore have to be the character codes the controller
    /// expects. The method uses the same retry and NAK rules as StartStop and reports nothing to
    /// its caller.
    /// </summary>
    public void HeaterAndComp(enumHeaterOrComp val)
    {
        Stopwatch sw = new Stopwatch();
        sw.Start();
        int eventCnt = 0;
        List<byte> recieveMessage = new List<byte>();
        byte[] mes = new byte[13];
        mes[0] = STX;
        mes[1] = Convert.ToByte('S');
        mes[2] = Convert.ToByte('R');
        mes[3] = SPACE;
        mes[4] = SPACE;
        mes[5] = SPACE;
        mes[6] = SPACE;
        mes[7] = SPACE;
        mes[8] = SPACE;
        mes[9] = SPACE;
        mes[10] = (byte)val;
        mes[11] = ETX;
        mes[12] = CalcBCC(mes);
        lock (tempLock)
        {
            try
            {
                while (true)
                {
                    Write(mes, 0, mes.Length);
                    Recieve(ref recieveMessage);
                    if (recieveMessage[0] != STX) //STXを受信できないコマンドレスポンスエラー
                    {
                        sw.Stop();
                        CustomDebug.Print("ヒータ、コンプレッサ制御,notStartSTX", sw.ElapsedMilliseconds, recieveMessage);
                        eventCnt++;

                        if (eventCnt <= MaxRetryCnt)
                        {
                            recieveMessage.Clear();
                            DiscardInBuffer();
                            sw.Reset();
                            sw.Start();
                            continue;
                        }
                    }
                    if (recieveMessage[3] == NAK)
                    {
                        sw.Stop();
                        CustomDebug.Print("ヒータ、コンプレッサ制御,NAK", sw.ElapsedMilliseconds, recieveMessage);
                        eventCnt++;

                        if (eventCnt >= MaxRetryCnt)
                        {
                            sw.Stop();
                            string slvErr = Convert.ToChar(recieveMessage[4]).ToString()
                                + Convert.ToChar(recieveMessage[5]).ToString()
                                + Convert.ToChar(recieveMessage[6]).ToString();
                            switch (Convert.ToInt32(slvErr))
                            {
                                case 0:
                                    CustomDebug.Print("ヒータ、コンプレッサ制御," + ComAlarm.BccErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 1:
                                    CustomDebug.Print("ヒータ、コンプレッサ制御," + ComAlarm.DataFormatErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 10:
                                    CustomDebug.Print("ヒータ、コンプレッサ制御," + ComAlarm.CommandError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 11:
                                    CustomDebug.Print("ヒータ、コンプレッサ制御," + ComAlarm.NotStartSTX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 100:
                                    CustomDebug.Print("ヒータ、コンプレッサ制御," + ComAlarm.NotEndETX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                            }
                        }
                        else
                        {
                            recieveMessage.Clear();
                            DiscardInBuffer();
                            sw.Reset();
                            sw.Start();
                            continue;
                        }
                    }
                    if (recieveMessage[recieveMessage.Count - 1] != CalcBCC(recieveMessage))
                    {
                        // A bad check byte is thrown as a plain Exception and caught by the
                        // general catch below, so it is logged as OtherError rather than
                        // BccErrorMaster.
                        throw new Exception(ComAlarm.BccErrorMaster.ToString());
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (TimeoutException)
            {
                sw.Stop();
                CustomDebug.Print("ヒータ、コンプレッサ制御," + ComAlarm.TimeoutError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                // As in StartStop, timeouts of this command are not counted toward a blackout.
                return;
            }
            catch (FormatException)
            {
                sw.Stop();
                CustomDebug.Print("ヒータ、コンプレッサ制御," + ComAlarm.DataFormatErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                return;
            }
            catch
            {
                sw.Stop();
                CustomDebug.Print("ヒータ、コンプレッサ制御," + ComAlarm.OtherError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                return;
            }
            finally
            {
                if (IsOpen)
                {
                    DiscardInBuffer();
                    BufferMessage(mes, recieveMessage);
                    sw.Stop();
                }
            }
        }
    }
    /// <summary>
    /// Same exchange as HeaterAndComp, with command letters 'P' and 'L' and an enumStrength byte at
    /// position 10. ExportMessage labels these rows with ChangeCool.
    /// </summary>
    public void CompStrength(enumStrength val)
    {
        Stopwatch sw = new Stopwatch();
        sw.Start();
        int eventCnt = 0;
        List<byte> recieveMessage = new List<byte>();
        byte[] mes = new byte[13];
        mes[0] = STX;
        mes[1] = Convert.ToByte('P');
        mes[2] = Convert.ToByte('L');
        mes[3] = SPACE;
        mes[4] = SPACE;
        mes[5] = SPACE;
        mes[6] = SPACE;
        mes[7] = SPACE;
        mes[8] = SPACE;
        mes[9] = SPACE;
        mes[10] = (byte)val;
        mes[11] = ETX;
        mes[12] = CalcBCC(mes);
        lock (tempLock)
        {
            try
            {
                while (true)
                {
                    Write(mes, 0, mes.Length);
                    Recieve(ref recieveMessage);
                    if (recieveMessage[0] != STX) //STXを受信できないコマンドレスポンスエラー
                    {
                        sw.Stop();
                        CustomDebug.Print("コンプレッサ強弱,notStartSTX", sw.ElapsedMilliseconds, recieveMessage);
                        eventCnt++;

                        if (eventCnt <= MaxRetryCnt)
                        {
                            recieveMessage.Clear();
                            DiscardInBuffer();
                            sw.Reset();
                            sw.Start();
                            continue;
                        }
                    }
                    if (recieveMessage[3] == NAK)
                    {
                        sw.Stop();
                        CustomDebug.Print("コンプレッサ強弱,NAK", sw.ElapsedMilliseconds, recieveMessage);
                        eventCnt++;

                        if (eventCnt >= MaxRetryCnt)
                        {
                            sw.Stop();
                            string slvErr = Convert.ToChar(recieveMessage[4]).ToString()
                                + Convert.ToChar(recieveMessage[5]).ToString()
                                + Convert.ToChar(recieveMessage[6]).ToString();
                            switch (Convert.ToInt32(slvErr))
                            {
                                case 0:
                                    CustomDebug.Print("コンプレッサ強弱," + ComAlarm.BccErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 1:
                                    CustomDebug.Print("コンプレッサ強弱," + ComAlarm.DataFormatErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 10:
                                    CustomDebug.Print("コンプレッサ強弱," + ComAlarm.CommandError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 11:
                                    CustomDebug.Print("コンプレッサ強弱," + ComAlarm.NotStartSTX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return ;
                                case 100:
                                    CustomDebug.Print("コンプレッサ強弱," + ComAlarm.NotEndETX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                            }
                        }
                        else
                        {
                            recieveMessage.Clear();
                            DiscardInBuffer();
                            sw.Reset();
                            sw.Start();
                            continue;
                        }
                    }
                    if (recieveMessage[recieveMessage.Count - 1] != CalcBCC(recieveMessage))
                    {
                        // A check-byte mismatch is reported as OtherError through the general
                        // catch, as in HeaterAndComp.
                        throw new Exception(ComAlarm.BccErrorMaster.ToString());
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (TimeoutException)
            {
                sw.Stop();
                CustomDebug.Print("コンプレッサ強弱," + ComAlarm.TimeoutError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                return;
            }
            catch (FormatException)
            {
                sw.Stop();
                CustomDebug.Print("コンプレッサ強弱," + ComAlarm.DataFormatErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                return;
            }
            catch
            {
                sw.Stop();
                CustomDebug.Print("コンプレッサ強弱," + ComAlarm.OtherError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                return;
            }
            finally
            {
                if (IsOpen)
                {
                    DiscardInBuffer();
                    BufferMessage(mes, recieveMessage);
                    sw.Stop();
                }
            }
        }
    }
    /// <summary>
    /// Same exchange as HeaterAndComp, with command letters 'P' and 'M' and an enumPump byte at
    /// position 10. ExportMessage has no label for PM, so these rows show the time followed
    /// directly by the frame bytes.
    /// </summary>
    public void Pump(enumPump val)
    {
        Stopwatch sw = new Stopwatch();
        sw.Start();
        int eventCnt = 0;
        List<byte> recieveMessage = new List<byte>();
        byte[] mes = new byte[13];
        mes[0] = STX;
        mes[1] = Convert.ToByte('P');
        mes[2] = Convert.ToByte('M');
        mes[3] = SPACE;
        mes[4] = SPACE;
        mes[5] = SPACE;
        mes[6] = SPACE;
        mes[7] = SPACE;
        mes[8] = SPACE;
        mes[9] = SPACE;
        mes[10] = (byte)val;
        mes[11] = ETX;
        mes[12] = CalcBCC(mes);
        lock (tempLock)
        {
            try
            {
                while (true)
                {
                    Write(mes, 0, mes.Length);
                    Recieve(ref recieveMessage);
                    if (recieveMessage[0] != STX) //STXを受信できないコマンドレスポンスエラー
                    {
                        sw.Stop();
                        CustomDebug.Print("循環ポンプ,notStartSTX", sw.ElapsedMilliseconds, recieveMessage);
                        eventCnt++;

                        if (eventCnt <= MaxRetryCnt)
                        {
                            recieveMessage.Clear();
                            DiscardInBuffer();
                            sw.Reset();
                            sw.Start();
                            continue;
                        }
                    }
                    if (recieveMessage[3] == NAK)
                    {
                        sw.Stop();
                        CustomDebug.Print("循環ポンプ,NAK", sw.ElapsedMilliseconds, recieveMessage);
                        eventCnt++;

                        if (eventCnt >= MaxRetryCnt)
                        {
                            sw.Stop();
                            string slvErr = Convert.ToChar(recieveMessage[4]).ToString()
                                + Convert.ToChar(recieveMessage[5]).ToString()
                                + Convert.ToChar(recieveMessage[6]).ToString();
                            switch (Convert.ToInt32(slvErr))
                            {
                                case 0:
                                    CustomDebug.Print("循環ポンプ," + ComAlarm.BccErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 1:
                                    CustomDebug.Print("循環ポンプ," + ComAlarm.DataFormatErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 10:
                                    CustomDebug.Print("循環ポンプ," + ComAlarm.CommandError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 11:
                                    CustomDebug.Print("循環ポンプ," + ComAlarm.NotStartSTX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 100:
                                    CustomDebug.Print("循環ポンプ," + ComAlarm.NotEndETX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                            }
                        }
                        else
                        {
                            recieveMessage.Clear();
                            DiscardInBuffer();
                            sw.Reset();
                            sw.Start();
                            continue;
                        }
                    }
                    if (recieveMessage[recieveMessage.Count - 1] != CalcBCC(recieveMessage))
                    {
                        // A check-byte mismatch is again thrown and logged as OtherError.
                        throw new Exception(ComAlarm.BccErrorMaster.ToString());
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (TimeoutException)
            {
                sw.Stop();
                CustomDebug.Print("循環ポンプ," + ComAlarm.TimeoutError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                return;
            }
            catch (FormatException)
            {
                sw.Stop();
                CustomDebug.Print("循環ポンプ," + ComAlarm.DataFormatErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                return;
            }
            catch
            {
                sw.Stop();
                CustomDebug.Print("循環ポンプ," + ComAlarm.OtherError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                return;
            }
            finally
            {
                if (IsOpen)
                {
                    DiscardInBuffer();
                    BufferMessage(mes, recieveMessage);
                    sw.Stop();
                }
            }
        }
    }

    
    /// <summary>
    /// 温調機の通信周期[秒]を設定する。
    /// Set the communication cycle [seconds] of the temperature control.
    /// </summary>
    public int Interval
    {
        get
        {
            // intervalTime is kept in milliseconds and exposed in whole seconds; the default 1000
            // reads as 1.
            return intervalTime / 1000;
        }
        set
        {
            // Setting 3 stores 3000. ComStop also uses intervalTime as its longest wait for a
            // running scan.
            intervalTime = value * 1000;

            // A running timer is re-armed at once, so the next scan comes one new interval from
            // now. While stopped, the value is only stored, and ComStart picks it up.
            if (comState == enumComState.Run)
            {
                timer.Change(intervalTime, intervalTime);
            }
        }
    }


    /// <summary>
    /// 下記の情報を周期的に取得するスレッド
    ///  ・測定値
    ///  ・状態
    ///  ・アラーム
    /// Thread that periodically acquires the following information
    /// ・Measured value
    /// ・Status
    /// ・Alarm
    /// </summary>
    /// <param name="o"></param>
    private void AsyncScan(object o)
    {
        // autoEvent is cleared while the two scans run and set again afterwards; ComStop waits on
        // this signal.
        autoEvent.Reset();
        // ScanPV runs before ScanState. Each takes tempLock separately, so an exchange from
        // another thread can run between them.
        ScanPV();
        ScanState();
        autoEvent.Set();
    }

    /// <summary>
    /// 温調機から測定値を取得する。
    /// Acquire the measured value from the temperature controller.
    /// </summary>
    private void ScanPV()
    {

        // Same PV request as ConnectionCheck, run from the timer. Unlike ConnectionCheck, it gives
        // up on the second NAK and queues the exchange for the CSV log.
        Stopwatch sw = new Stopwatch();
        sw.Start();
        int eventCnt = 0;

        List<byte> recieveMessage = new List<byte>();
        string val = "";
        byte[] mes = new byte[13];
        mes[0] = STX;
        mes[1] = Convert.ToByte('P');
        mes[2] = Convert.ToByte('V');
        mes[3] = Convert.ToByte('0');
        mes[4] = Convert.ToByte('0');
        mes[5] = Convert.ToByte('0');
        mes[6] = Convert.ToByte('0');
        mes[7] = Convert.ToByte('0');
        mes[8] = Convert.ToByte('0');
        mes[9] = Convert.ToByte('0');
        mes[10] = Convert.ToByte('0');
        mes[11] = ETX;
        mes[12] = CalcBCC(mes);
        lock (tempLock)
        {
            try
            {
                while (true)
                {
                    Write(mes, 0, mes.Length);
                    Recieve(ref recieveMessage);
                    if (recieveMessage[0] != STX) //STXを受信できないコマンドレスポンスエラー
                    {
                        sw.Stop();
                        CustomDebug.Print("測定温度取得,notStartSTX", sw.ElapsedMilliseconds, recieveMessage);
                        eventCnt++;

                        if (eventCnt <= MaxRetryCnt)
                        {
                            recieveMessage.Clear();
                            DiscardInBuffer();
                            sw.Reset();
                            sw.Start();
                            continue;
                        }
                    }
                    if (recieveMessage[3] == NAK)
                    {
                        sw.Stop();
                        CustomDebug.Print("測定温度取得,NAK", sw.ElapsedMilliseconds, recieveMessage);
                        eventCnt++;

                        if (eventCnt >= MaxRetryCnt)
                        {
                            sw.Stop();
                            string slvErr = Convert.ToChar(recieveMessage[4]).ToString()
                                + Convert.ToChar(recieveMessage[5]).ToString()
                                + Convert.ToChar(recieveMessage[6]).ToString();
                            switch (Convert.ToInt32(slvErr))
                            {
                                case 0:
                                    CustomDebug.Print("測定温度取得," + ComAlarm.BccErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 1:
                                    CustomDebug.Print("測定温度取得," + ComAlarm.DataFormatErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 10:
                                    CustomDebug.Print("測定温度取得," + ComAlarm.CommandError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 11:
                                    CustomDebug.Print("測定温度取得," + ComAlarm.NotStartSTX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 100:
                                    CustomDebug.Print("測定温度取得," + ComAlarm.NotEndETX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                            }
                        }
                        else
                        {
                            recieveMessage.Clear();
                            DiscardInBuffer();
                            sw.Reset();
                            sw.Start();
                            continue;
                        }
                    }
                    if (recieveMessage[recieveMessage.Count - 1] != CalcBCC(recieveMessage))
                    {
                        CustomDebug.Print("測定温度取得," + ComAlarm.BccErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                        return;
                    }
                    else
                    {
                        {
                            for (int i = 4; i < 12; i++)
                            {
                                val += Convert.ToChar(recieveMessage[i]).ToString();
                            }
                            // pv is replaced only after a matching check byte and a successful
                            // parse; the PV property then returns it.
                            pv = Convert.ToSingle(val);
                            break;
                        }
                    }
                }
            }
            catch (TimeoutException)
            {
                sw.Stop();
                CustomDebug.Print("測定温度取得," + ComAlarm.TimeoutError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                ContinusComErrorCnt++;

                if (ContinusComErrorCnt > MaxContinuousBlackOutTime)
                {
                    ContinusComErrorCnt = 0;
                    comState = enumComState.Stop;
                    ComBlackout(comState);
                }
                return;
            }
            catch (FormatException)
            {
                sw.Stop();
                CustomDebug.Print("測定温度取得," + ComAlarm.DataFormatErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                return;
            }
            catch
            {
                sw.Stop();
                CustomDebug.Print("測定温度取得," + ComAlarm.OtherError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                return;
            }
            finally
            {
                if (IsOpen)
                {
                    DiscardInBuffer();
                    BufferMessage(mes, recieveMessage);
                    sw.Stop();
                }
            }
        }
    }


    /// <summary>
    /// 温調機から状態、アラームを取得する。
    /// Get state and alarm from temperature controller.
    /// </summary>
    public void ScanState()
    {
        Stopwatch sw = new Stopwatch();
        sw.Start();
        int eventCnt = 0;
        List<byte> recieveMessage = new List<byte>();
        byte[] mes = new byte[13];
        // ST request with eight spaces as data. The reply holds one status character per index
        // from 4 to 11.
        mes[0] = STX;
        mes[1] = Convert.ToByte('S');
        mes[2] = Convert.ToByte('T');
        mes[3] = SPACE;
        mes[4] = SPACE;
        mes[5] = SPACE;
        mes[6] = SPACE;
        mes[7] = SPACE;
        mes[8] = SPACE;
        mes[9] = SPACE;
        mes[10] = SPACE;
        mes[11] = ETX;
        mes[12] = CalcBCC(mes);
        lock (tempLock)
        {
            try
            {
                while (true)
                {
                    Write(mes, 0, mes.Length);
                    Recieve(ref recieveMessage);
                    if (recieveMessage[0] != STX) //STXを受信できないコマンドレスポンスエラー
                    {
                        sw.Stop();
                        CustomDebug.Print("状態取得,notStartSTX", sw.ElapsedMilliseconds, recieveMessage);
                        eventCnt++;

                        if (eventCnt <= MaxRetryCnt)
                        {
                            recieveMessage.Clear();
                            DiscardInBuffer();
                            sw.Reset();
                            sw.Start();
                            continue;
                        }
                    }
                    if (recieveMessage[3] == NAK)
                    {
                        sw.Stop();
                        CustomDebug.Print("状態取得,NAK", sw.ElapsedMilliseconds, recieveMessage);
                        eventCnt++;

                        if (eventCnt >= MaxRetryCnt)
                        {
                            sw.Stop();
                            string slvErr = Convert.ToChar(recieveMessage[4]).ToString()
                                + Convert.ToChar(recieveMessage[5]).ToString()
                                + Convert.ToChar(recieveMessage[6]).ToString();
                            switch (Convert.ToInt32(slvErr))
                            {
                                case 0:
                                    CustomDebug.Print("状態取得," + ComAlarm.BccErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 1:
                                    CustomDebug.Print("状態取得," + ComAlarm.DataFormatErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 10:
                                    CustomDebug.Print("状態取得," + ComAlarm.CommandError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 11:
                                    CustomDebug.Print("状態取得," + ComAlarm.NotStartSTX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 100:
                                    CustomDebug.Print("状態取得," + ComAlarm.NotEndETX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                            }
                        }
                        else
                        {
                            recieveMessage.Clear();
                            DiscardInBuffer();
                            sw.Reset();
                            sw.Start();
                            continue;
                        }
                    }
                    if (recieveMessage[recieveMessage.Count - 1] != CalcBCC(recieveMessage))
                    {
                        CustomDebug.Print("状態取得," + ComAlarm.BccErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                        return;
                    }


                    //機種の判定
                    string temp_type = BulletinBoard.ModelName.Substring(0, 3);
                    //refState needed for cooling operation realization
                    if (temp_type == "NCB")
                    {
                        // temp_type is the first three characters of BulletinBoard.ModelName; a
                        // shorter name throws and ends the scan as OtherError before any alarm is
                        // touched. For NCB, only '1' (0x31) at index 4 means On, and any other
                        // byte means Off.
                        if (recieveMessage[4] == 0x31)
                        {
                            this.refState = enumRefrigerator.On;
                        }
                        else
                        {
                            this.refState = enumRefrigerator.Off;
                        }

                    }
                    else if (temp_type == "LTI")
                    {
                        // For LTI, '0' to '3' select Off, On, Heat and Defrost. Any other byte, or
                        // any model prefix other than NCB and LTI, leaves refState as it was.
                        switch (recieveMessage[4])
                        {
                            case 0x30:
                                this.refState = enumRefrigerator.Off;
                                break;
                            case 0x31:
                                this.refState = enumRefrigerator.On;
                                break;
                            case 0x32:
                                this.refState = enumRefrigerator.Heat;
                                break;
                            case 0x33:
                                this.refState = enumRefrigerator.Defrost;
                                break;
                        }
                    }
                    // Index 5 is a combined code. '0' clears F_0, F_7 and A_4. '1' raises the
                    // model's fault (F_7 for NCB, F_0 for LTI) and clears A_4. '2' clears F_0 and
                    // F_7 and raises A_4. '3' raises the model's fault and A_4. Any other byte
                    // changes nothing.
                    switch (recieveMessage[5])
                    {
                        case 0x30:
                            {
                                // Each alarm is added only when absent and removed only when
                                // present, so Alarm fires once per set and once per reset, not on
                                // every scan.
                                if (lstAlarmState.Contains(AlarmState.F_0))
                                {
                                    lstAlarmState.Remove(AlarmState.F_0);
                                    Alarm(AlarmState.F_0, AlarmSetReset.Reset);
                                }
                                if (lstAlarmState.Contains(AlarmState.F_7))
                                {
                                    lstAlarmState.Remove(AlarmState.F_7);
                                    Alarm(AlarmState.F_7, AlarmSetReset.Reset);
                                }
                                if (lstAlarmState.Contains(AlarmState.A_4))
                                {
                                    lstAlarmState.Remove(AlarmState.A_4);
                                    Alarm(AlarmState.A_4, AlarmSetReset.Reset);
                                }
                            }
                            break;
                        case 0x31:
                            {
                                // For prefixes other than NCB and LTI, '1' raises no fault but
                                // still clears A_4.
                                if (temp_type == "NCB")
                                {
                                    if (!lstAlarmState.Contains(AlarmState.F_7))
                                    {
                                        lstAlarmState.Add(AlarmState.F_7);
                                        Alarm(AlarmState.F_7, AlarmSetReset.Set);
                                    }
                                }
                                else if (temp_type == "LTI")
                                {
                                    if (!lstAlarmState.Contains(AlarmState.F_0))
                                    {
                                        lstAlarmState.Add(AlarmState.F_0);
                                        Alarm(AlarmState.F_0, AlarmSetReset.Set);
                                    }
                                }

                                if (lstAlarmState.Contains(AlarmState.A_4))
                                {
                                    lstAlarmState.Remove(AlarmState.A_4);
                                    Alarm(AlarmState.A_4, AlarmSetReset.Reset);
                                }
                            }
                            break;
                        case 0x32:
                            {
                                if (lstAlarmState.Contains(AlarmState.F_0))
                                {
                                    lstAlarmState.Remove(AlarmState.F_0);
                                    Alarm(AlarmState.F_0, AlarmSetReset.Reset);
                                }
                                if (lstAlarmState.Contains(AlarmState.F_7))
                                {
                                    lstAlarmState.Remove(AlarmState.F_7);
                                    Alarm(AlarmState.F_7, AlarmSetReset.Reset);
                                }

                                if (!lstAlarmState.Contains(AlarmState.A_4))
                                {
                                    lstAlarmState.Add(AlarmState.A_4);
                                    Alarm(AlarmState.A_4, AlarmSetReset.Set);
                                }
                            }
                            break;
                        case 0x33:
                            {
                                if (temp_type == "NCB")
                                {
                                    if (!lstAlarmState.Contains(AlarmState.F_7))
                                    {
                                        lstAlarmState.Add(AlarmState.F_7);
                                        Alarm(AlarmState.F_7, AlarmSetReset.Set);
                                    }
                                }
                                else if (temp_type == "LTI")
                                {
                                    if (!lstAlarmState.Contains(AlarmState.F_0))
                                    {
                                        lstAlarmState.Add(AlarmState.F_0);
                                        Alarm(AlarmState.F_0, AlarmSetReset.Set);
                                    }
                                }
                                if (!lstAlarmState.Contains(AlarmState.A_4))
                                {
                                    lstAlarmState.Add(AlarmState.A_4);
                                    Alarm(AlarmState.A_4, AlarmSetReset.Set);
                                }
                            }
                            break;
                    }
                    // Indices 6 to 10 are each '1' for active and anything else for clear, and
                    // each maps to one alarm. Index 6 drives F_1.
                    if (recieveMessage[6] == 0x31)//下抜け
                    {
                        if (!lstAlarmState.Contains(AlarmState.F_1))
                        {
                            lstAlarmState.Add(AlarmState.F_1);
                            Alarm(AlarmState.F_1, AlarmSetReset.Set);
                        }
                    }
                    else
                    {
                        if (lstAlarmState.Contains(AlarmState.F_1))
                        {
                            lstAlarmState.Remove(AlarmState.F_1);
                            Alarm(AlarmState.F_1, AlarmSetReset.Reset);
                        }
                    }
                    // Index 7 maps to A_14 on NCB and to F_12 on LTI. With any other prefix,
                    // neither alarm is touched in either direction.
                    if (recieveMessage[7] == 0x31)//冷媒供給
                    {
                        if (temp_type == "NCB")
                        {
                            if (!lstAlarmState.Contains(AlarmState.A_14))
                            {
                                lstAlarmState.Add(AlarmState.A_14);
                                Alarm(AlarmState.A_14, AlarmSetReset.Set);
                            }
                        }
                        else if (temp_type == "LTI")
                        {
                            if (!lstAlarmState.Contains(AlarmState.F_12))
                            {
                                lstAlarmState.Add(AlarmState.F_12);
                                Alarm(AlarmState.F_12, AlarmSetReset.Set);
                            }
                        }
                    }
                    else
                    {
                        if (temp_type == "NCB")
                        {
                            if (lstAlarmState.Contains(AlarmState.A_14))
                            {
                                lstAlarmState.Remove(AlarmState.A_14);
                                Alarm(AlarmState.A_14, AlarmSetReset.Reset);
                            }
                        }
                        else if (temp_type == "LTI")
                        {
                            if (lstAlarmState.Contains(AlarmState.F_12))
                            {
                                lstAlarmState.Remove(AlarmState.F_12);
                                Alarm(AlarmState.F_12, AlarmSetReset.Reset);
                            }
                        }
                    }


                    // Index 8 drives A_5, index 9 drives A_0 and index 10 drives A_1, with the
                    // same set-once, reset-once rule.
                    if (recieveMessage[8] == 0x31)
                    {
                        if (!lstAlarmState.Contains(AlarmState.A_5))//循環異常
                        {
                            lstAlarmState.Add(AlarmState.A_5);
                            Alarm(AlarmState.A_5, AlarmSetReset.Set);
                        }
                    }
                    else
                    {
                        if (lstAlarmState.Contains(AlarmState.A_5))
                        {
                            lstAlarmState.Remove(AlarmState.A_5);
                            Alarm(AlarmState.A_5, AlarmSetReset.Reset);
                        }
                    }
                    if (recieveMessage[9] == 0x31)//flow error change
                    {
                        if (!lstAlarmState.Contains(AlarmState.A_0))
                        {
                            lstAlarmState.Add(AlarmState.A_0);
                            Alarm(AlarmState.A_0, AlarmSetReset.Set);
                        }
                    }
                    else
                    {
                        if (lstAlarmState.Contains(AlarmState.A_0))
                        {
                            lstAlarmState.Remove(AlarmState.A_0);
                            Alarm(AlarmState.A_0, AlarmSetReset.Reset);
                        }
                    }
                    if (recieveMessage[10] == 0x31)
                    {
                        if (!lstAlarmState.Contains(AlarmState.A_1))//高温異常
                        {
                            lstAlarmState.Add(AlarmState.A_1);
                            Alarm(AlarmState.A_1, AlarmSetReset.Set);
                        }
                    }
                    else
                    {
                        if (lstAlarmState.Contains(AlarmState.A_1))
                        {
                            lstAlarmState.Remove(AlarmState.A_1);
                            Alarm(AlarmState.A_1, AlarmSetReset.Reset);
                        }
                    }


                    // '1' means Run and '0' means Stop; any other byte leaves state unchanged.
                    // This keeps State current between Start and Stop calls.
                    if (recieveMessage[11] == 0x31)//運転、停止
                    {
                        state = TempState.Run;
                    }
                    else if (recieveMessage[11] == 0x30)
                    {
                        state = TempState.Stop;
                    }
                    // The status is processed once, and this break leaves the retry loop.
                    break;
                }
            }
            catch (TimeoutException)
            {
                sw.Stop();
                CustomDebug.Print("状態取得," + ComAlarm.TimeoutError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                ContinusComErrorCnt++;

                if (ContinusComErrorCnt > MaxContinuousBlackOutTime)
                {
                    ContinusComErrorCnt = 0;
                    comState = enumComState.Stop;
                    ComBlackout(comState);
                }
                return;
            }
            catch (FormatException)
            {
                sw.Stop();
                CustomDebug.Print("状態取得," + ComAlarm.DataFormatErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                return;
            }
            catch (Exception)
            {
                // This catch also receives exceptions from Alarm calls, and then the scan ends
                // with the later indices unprocessed.
                sw.Stop();
                CustomDebug.Print("状態取得," + ComAlarm.OtherError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                return;
            }
            finally
            {
                if (IsOpen)
                {
                    DiscardInBuffer();
                    sw.Stop();
                    // Queued for the CSV log after the input is flushed; ExportMessage labels ST
                    // rows with GetStat.
                    BufferMessage(mes, recieveMessage);
                }
            }
        }
    }

    /// <summary>
    /// 測定値1を取得する。
    /// Acquire measured value 1.
    /// </summary>
    private float pv1;
    /// <summary>
    /// Each read performs a fresh PV exchange through getPV1 and returns pv1, which keeps its last
    /// value when that exchange fails. The scanned pv is not touched.
    /// </summary>
    public float PV1
    {
        get
        {
            getPV1();
            return pv1;
        }
    }

    /// <summary>
    /// Public and callable on its own. It runs the same PV exchange as ScanPV but stores into pv1,
    /// and it does not add to the CSV buffer.
    /// </summary>
    public void getPV1()
    {

        Stopwatch sw = new Stopwatch();
        sw.Start();
        int eventCnt = 0;

        List<byte> recieveMessage = new List<byte>();
        string val = "";
        byte[] mes = new byte[13];
        mes[0] = STX;
        mes[1] = Convert.ToByte('P');
        mes[2] = Convert.ToByte('V');
        mes[3] = Convert.ToByte('0');
        mes[4] = Convert.ToByte('0');
        mes[5] = Convert.ToByte('0');
        mes[6] = Convert.ToByte('0');
        mes[7] = Convert.ToByte('0');
        mes[8] = Convert.ToByte('0');
        mes[9] = Convert.ToByte('0');
        mes[10] = Convert.ToByte('0');
        mes[11] = ETX;
        mes[12] = CalcBCC(mes);
        lock (tempLock)
        {
            try
            {
                while (true)
                {
                    Write(mes, 0, mes.Length);
                    Recieve(ref recieveMessage);
                    if (recieveMessage[0] != STX) //STXを受信できないコマンドレスポンスエラー
                    {
                        sw.Stop();
                        CustomDebug.Print("PV1,notStartSTX", sw.ElapsedMilliseconds, recieveMessage);
                        eventCnt++;

                        if (eventCnt <= MaxRetryCnt)
                        {
                            recieveMessage.Clear();
                            DiscardInBuffer();
                            sw.Reset();
                            sw.Start();
                            continue;
                        }
                    }
                    if (recieveMessage[3] == NAK)
                    {
                        sw.Stop();
                        CustomDebug.Print("PV1,NAK", sw.ElapsedMilliseconds, recieveMessage);
                        eventCnt++;

                        if (eventCnt >= MaxRetryCnt)
                        {
                            sw.Stop();
                            string slvErr = Convert.ToChar(recieveMessage[4]).ToString()
                                + Convert.ToChar(recieveMessage[5]).ToString()
                                + Convert.ToChar(recieveMessage[6]).ToString();
                            switch (Convert.ToInt32(slvErr))
                            {
                                case 0:
                                    CustomDebug.Print("PV1," + ComAlarm.BccErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 1:
                                    CustomDebug.Print("PV1," + ComAlarm.DataFormatErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 10:
                                    CustomDebug.Print("PV1," + ComAlarm.CommandError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 11:
                                    CustomDebug.Print("PV1," + ComAlarm.NotStartSTX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                                case 100:
                                    CustomDebug.Print("PV1," + ComAlarm.NotEndETX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return;
                            }
                        }
                        else
                        {
                            recieveMessage.Clear();
                            DiscardInBuffer();
                            sw.Reset();
                            sw.Start();
                            continue;
                        }
                    }
                    if (recieveMessage[recieveMessage.Count - 1] != CalcBCC(recieveMessage))
                    {
                        CustomDebug.Print("PV1," + ComAlarm.BccErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                        return;
                    }
                    else
                    {
                        {
                            for (int i = 4; i < 12; i++)
                            {
                                val += Convert.ToChar(recieveMessage[i]).ToString();
                            }
                            // pv1 is separate from pv, so this read and the timer's ScanPV never
                            // overwrite each other's value.
                            pv1= Convert.ToSingle(val);
                            break;
                        }
                    }
                }
            }
            catch (TimeoutException)
            {
                sw.Stop();
                CustomDebug.Print("PV1," + ComAlarm.TimeoutError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                ContinusComErrorCnt++;

                if (ContinusComErrorCnt > MaxContinuousBlackOutTime)
                {
                    ContinusComErrorCnt = 0;
                    comState = enumComState.Stop;
                    ComBlackout(comState);
                }
                return;
            }
            catch (FormatException)
            {
                sw.Stop();
                CustomDebug.Print("PV1," + ComAlarm.DataFormatErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                return;
            }
            catch
            {
                sw.Stop();
                CustomDebug.Print("PV1," + ComAlarm.OtherError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                return;
            }
            finally
            {
                if (IsOpen)
                {
                    DiscardInBuffer();
                    sw.Stop();
                }
            }
        }

    }
    //---Private region---------- 
    /// <summary>
    ///通信メッセージのBCCを計算する。
    ///Calculate the BCC of the communication message.
    /// </summary>
    /// <param name="Message">メッセージ、配列、BCC以外 Message, array, other than BCC</param>
    /// <returns>BCCからETXまでの演算結果 Calculation result from BCC to ETX</returns>
    /// <remarks>今回はBCCも引数に入っているが、演算はBCCが0なので、BCCに影響は無い Although the BCC is also included in the argument this time, the calculation is 0 for the BCC, so it does not affect the BCC.</remarks>
    private byte CalcBCC(byte[] Message)
    {
        // The XOR runs from index 0, so STX is included, up to and including ETX. The i >= 14
        // bound stops at index 14 if no ETX has appeared. Worked ST request: 0x02 ^ 0x53 = 0x51, ^
        // 0x54 = 0x05, the eight spaces cancel, and ^ 0x03 gives 0x06.
        byte result = 0;
        for (int i = 0; ; i++)
        {
            result = (byte)(result ^ Message[i]);
            if (Message[i] == ETX || i >= 14)
                break;
        }
        // 0x11 and 0x13 are never used as a check byte; they become 0x12 and 0x14. Recieve
        // reproduces this by appending the bumped value instead of reading one.
        if (result == 0x11 || result == 0x13)
        {
            result++;
        }

        return result;
    }

    /// <summary>
    /// Same rule for a received list. The controller's check byte sits after ETX and is left out
    /// because the loop stops at ETX.
    /// </summary>
    private byte CalcBCC(List<byte> Message)
    {
        byte result = 0;
        for (int i = 0; ; i++)
        {
            result = (byte)(result ^ Message[i]);
            if (Message[i] == ETX || i >= 14)
                break;
        }
        if (result == 0x11 || result == 0x13)
        {
            result++;
        }

        return result;

    }

    /// <summary>
    /// Byte配列か文字を取得し,Singleに変換して返す.
    /// Array of received byte is converted into Single.
    /// </summary>
    /// <param name="data">バイト配列 Array of received byte</param>
    /// <returns>変換された数値</returns>
    private float ByteArrayToSingle(List<byte> data)
    {
        // Copies the list to an array and parses it with the overload below.
        return ByteArrayToSingle(data.ToArray());
    }

    /// <summary>
    /// Reads each byte as one character and parses the text with Convert.ToSingle in the current
    /// culture; for example, bytes "0025.5" give 25.5. Text that does not parse returns 0 instead
    /// of throwing a FormatException.
    /// </summary>
    private float ByteArrayToSingle(byte[] data)
    {
        //ここから数字文字配列抽出
        string str = "";
        float ret;
        foreach (byte d in data)
        {
            str += Convert.ToChar(d);
        }
        try
        {
            ret = Convert.ToSingle(str);
        }
        catch (FormatException)
        {
            ret = 0;
        }
        return ret;

    }

    /// <summary>
    /// Singleを文字のByte配列に変換して返す.
    /// Converts a Single into a byte array of characters.
    /// </summary>
    /// <param name="data">変換する数値 value to convert</param>
    ///
    /// <returns></returns>
    private byte[] SingleToByteArray(float data)
    {
        // Negative values use one fewer zero in the pattern, so the minus sign keeps the length at
        // eight characters for magnitudes below 100000. Positive values stay at eight below
        // 1000000. Extra decimals are rounded by the format, so 25.56 gives "000025.6".
        string str = "";
        if (data < 0)
        {
            str = string.Format("{0:00000.0}", data);
        }
        else
        {
            str = string.Format("{0:000000.0}", data);
        }
        // Each character becomes one byte of its code. Longer strings give longer arrays, and the
        // SV setter sends only the first eight.
        char[] tempChar = str.ToCharArray();
        byte[] ret = new byte[tempChar.Length];
        for (int i = 0; i < tempChar.Length; i++)
        {
            ret[i] = Convert.ToByte(tempChar[i]);
        }
        return ret;
    }

    /// <summary>
    /// [Monitoring]温調機の冷却等をコントロールするパラメータ
    /// [Monitoring] Parameters to control cooling of the temperature controller
    /// </summary>
    /// <param name="index">パラメータのインデックス</param>
    /// <param name="Addr">パラメータ対象となるアドレス</param>
    /// <returns>パラメータの戻り値</returns>
    public object this[int index, byte[] Addr, enumEquipment eqp]
    {
        get
        {
            // Every read sends the parameter address with Dunny as data, so each indexer access is
            // one serial exchange. The index and the equipment only choose how the four returned
            // characters are converted.
            byte[] recieveMessage = ReadWrite(Addr, RW.Read, Dunny);
            // For NCB, the first group reads as tenths ("0255" becomes 25.5) and the second as
            // integers ("0255" becomes 255). The result is boxed as float or int, so a caller's
            // unboxing cast must match the branch.
            if (eqp == enumEquipment.NCB)
            {
                switch (index)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 19:
                    case 33:
                    case 34:
                    case 37:
                    case 38:
                    case 41:
                    case 42:
                    case 43:
                    case 44:
                    case 45:
                    case 49:
                    case 53:
                    case 57:
                    case 61:
                    case 65:
                    case 69:
                    case 73:
                    case 78:
                    case 79:
                    case 82:
                    case 83:
                    case 84:
                    case 87:
                    case 88:
                    case 91:
                        return ByteArrayToSingle2(recieveMessage);

                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 20:
                    case 21:
                    case 22:
                    case 23:
                    case 24:
                    case 25:
                    case 26:
                    case 27:
                    case 28:
                    case 29:
                    case 30:
                    case 31:
                    case 32:
                    case 35:
                    case 36:
                    case 39:
                    case 40:
                    case 46:
                    case 47:
                    case 48:
                    case 50:
                    case 51:
                    case 52:
                    case 54:
                    case 55:
                    case 56:
                    case 58:
                    case 59:
                    case 60:
                    case 62:
                    case 63:
                    case 64:
                    case 66:
                    case 67:
                    case 68:
                    case 70:
                    case 71:
                    case 72:
                    case 74:
                    case 75:
                    case 76:
                    case 77:
                    case 80:
                    case 81:
                    case 85:
                    case 86:
                    case 89:
                    case 90:
                    case 92:
                        return ByteArrayToInt2(recieveMessage);

                    default:
                        // Unlisted indices return int 0 without looking at the reply, although the
                        // exchange has already happened.
                        return 0;
                }
            }
            else
            {
                // For other equipment, the groups read as tenths, hundredths ("0255" becomes
                // 2.55), thousandths (index 73 only, "0255" becomes 0.255) or integers. Parse
                // failures from these converters are not caught here and reach the caller.
                switch (index)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 20:
                    case 38:
                    case 39:
                    case 68:
                    case 69:
                    case 71:
                    case 82:
                    case 87:
                    case 88:
                    case 89:
                    case 90:
                    case 91:
                        return ByteArrayToSingle2(recieveMessage);
                    case 43:
                    case 44:
                    case 48:
                    case 52:
                    case 56:
                    case 60:
                    case 64:
                    case 74:
                    case 78:
                        return ByteArrayToSingle3(recieveMessage);
                    case 73:
                        return ByteArrayToSingle4(recieveMessage);
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 19:
                    case 21:
                    case 22:
                    case 23:
                    case 24:
                    case 25:
                    case 26:
                    case 27:
                    case 28:
                    case 29:
                    case 30:
                    case 31:
                    case 32:
                    case 33:
                    case 34:
                    case 35:
                    case 36:
                    case 37:
                    case 40:
                    case 41:
                    case 42:
                    case 45:
                    case 46:
                    case 47:
                    case 49:
                    case 50:
                    case 51:
                    case 53:
                    case 54:
                    case 55:
                    case 57:
                    case 58:
                    case 59:
                    case 61:
                    case 62:
                    case 63:
                    case 65:
                    case 66:
                    case 67:
                    case 70:
                    case 75:
                    case 76:
                    case 77:
                    case 79:
                    case 80:
                    case 81:
                    case 83:
                    case 84:
                    case 85:
                    case 86:
                        return ByteArrayToInt2(recieveMessage);
                    default:
                        return 0;
                }
            }
        }
    }
    /// <summary>
    /// [動作変更]冷却、冷却強弱、循環ポンプ動作状態
    /// [Change of operation] Cooling, cooling strength, operation state of circulation pump
    /// </summary>
    /// <param name="Addr">パラメータ対象となるアドレス</param>
    public byte[] this[byte[] Addr]
    {
        set
        {
            // Writes the first four bytes of value as the data field, so value needs at least
            // four. ReadWrite's result is discarded, and a rejected write shows only in the debug
            // log.
            ReadWrite(Addr, RW.Write, value);
        }
    }

    /// <summary>
    ///[Monitoring]９文字で小数点以下１桁のみ受け取れるByte配列を小数値に変換して戻す
    /// Converts a byte array with one implied decimal place into a decimal number.
    /// </summary>
    /// <param name="Data"></param>
    /// <returns></returns>
    private float ByteArrayToSingle2(byte[] Data)
    {
        // Data is read as an integer count of tenths: "0255" parses to 255, and 255 / 10 gives
        // 25.5. A non-numeric character throws FormatException to the indexer's caller.
        string str = "";
        foreach (byte d in Data)
        {
            str += Convert.ToChar(d);
        }
        return Convert.ToSingle(str) / 10;
    }


    /// <summary>
    ///[Monitoring]９文字で小数点以下2桁のみ受け取れるByte配列を小数値に変換して戻す
    /// Converts a byte array with two implied decimal places into a decimal number.
    /// </summary>
    /// <param name="Data"></param>
    /// <returns></returns>
    private float ByteArrayToSingle3(byte[] Data)
    {
        // Hundredths: "1234" parses to 1234, and 1234 / 100 gives 12.34.
        string str = "";
        foreach (byte d in Data)
        {
            str += Convert.ToChar(d);
        }
        return Convert.ToSingle(str) / 100;
    }

    /// <summary>
    ///[Monitoring]９文字で小数点以下３桁のみ受け取れるByte配列を小数値に変換して戻す
    /// Converts a byte array with three implied decimal places into a decimal number.
    /// </summary>
    /// <param name="Data"></param>
    /// <returns></returns>
    private float ByteArrayToSingle4(byte[] Data)
    {
        // Thousandths: "1234" parses to 1234, and 1234 / 1000 gives 1.234.
        string str = "";
        foreach (byte d in Data)
        {
            str += Convert.ToChar(d);
        }
        return Convert.ToSingle(str) / 1000;
    }

    /// <summary>
    ///[Monitoring]  Byte配列をInt値に変換して戻す
    /// Converts a byte array into an int value.
    /// </summary>
    /// <param name="Data"></param>
    /// <returns></returns>
    private int ByteArrayToInt2(byte[] Data)
    {
        // Convert.ToInt32 accepts a leading sign, so "-012" gives -12. Any other non-digit throws
        // FormatException.
        string str = "";
        foreach (byte d in Data)
        {
            str += Convert.ToChar(d);
        }
        return Convert.ToInt32(str);

    }

    /// <summary>
    /// コントローラ拡張モード設定変更コマンドメッセージの生成
    /// Generation of controller expansion mode setting change command message
    /// </summary>
    /// <param name="Addr">アドレス</param>
    /// <param name="rw">読みか書きかフラグ</param>
    /// <param name="Data">送信データ</param>
    /// <returns>先行の戻りデータの値</returns>
    private byte[] ReadWrite(byte[] Addr, RW rw, byte[] Data)
    {
        // Addr holds two ASCII hex digits, which are joined and parsed base 16, so "1E" gives
        // 0x1E. A non-hex character throws FormatException here, before the lock and outside every
        // catch.
        string convtoStr = "";
        foreach (byte a in Addr)
        {
            convtoStr += Convert.ToChar(a);
        }
        byte adr = Convert.ToByte(convtoStr, 16);
        Stopwatch sw = new Stopwatch();
        sw.Start();
        int eventCnt = 0;
        List<byte> recieveMessage = new List<byte>();
        // Parameter frames are 11 bytes: STX, two address characters, a range flag, the read/write
        // flag, four data characters, ETX and the check byte.
        byte[] mes = new byte[11];
        mes[0] = STX;
        mes[1] = Addr[0];
        mes[2] = Addr[1];
        // Addresses 0x0C to 0x1B, 0x1E to 0x25, and 0x4A get '1' at position 3; all others get
        // '2'. For example, 0x1E gives '1' and 0x1C gives '2'.
        if ((adr >= 0x0C && adr <= 0x1B) || (adr >= 0x1E && adr <= 0x25) || adr == 0x4a)
        {
            mes[3] = Convert.ToByte('1');
        }
        else
        {
            mes[3] = Convert.ToByte('2');
        }
        // Convert.ToByte on the RW value gives its underlying number, not a character, so the RW
        // members' values are what go on the line.
        mes[4] = Convert.ToByte(rw);
        // Data must hold at least four bytes, and only the first four are sent.
        mes[5] = Data[0];
        mes[6] = Data[1];
        mes[7] = Data[2];
        mes[8] = Data[3];
        mes[9] = ETX;
        mes[10] = CalcBCC(mes);
        lock (tempLock)
        {
            try
            {
                while (true)
                {
                    Write(mes, 0, mes.Length);
                    // The reply is read inline with the same STX-restart and 0x11/0x13 rule as
                    // Recieve. Parameter exchanges neither reset nor raise ContinusComErrorCnt.
                    int index = 0;
                    byte calc = 0x00;
                    do
                    {
                        recieveMessage.Add(Convert.ToByte(ReadByte()));
                        if (recieveMessage[recieveMessage.Count - 1] == STX) //STXを受信したら先頭から取り直す
                        {
                            recieveMessage.Clear();
                            recieveMessage.Add(STX);
                            index = 0;
                            calc = 0x00;
                        }
                        calc = (byte)(calc ^ recieveMessage[index]);
                        index++;
                    } while (recieveMessage[index - 1] != ETX);
                    //ESC対策
                    if (calc == 0x11)
                    {
                        recieveMessage.Add((byte)0x12);
                    }
                    else if (calc == 0x13)
                    {
                        recieveMessage.Add((byte)0x14);
                    }
                    //ESCでないならBCCをそのまま読む
                    else
                    {
                        recieveMessage.Add(Convert.ToByte(ReadByte()));
                    }
                    // No STX test is made here, so a reply is judged only by its NAK byte and its
                    // check byte. The second NAK ends the exchange; an unlisted error code falls
                    // through to the check-byte test.
                    if (recieveMessage[3] == NAK)
                    {
                        sw.Stop();
                        CustomDebug.Print("ﾊﾟﾗﾒｰﾀ,NAK", sw.ElapsedMilliseconds, recieveMessage);
                        eventCnt++;

                        if (eventCnt >= MaxRetryCnt)
                        {
                            sw.Stop();
                            string slvErr = Convert.ToChar(recieveMessage[4]).ToString()
                                + Convert.ToChar(recieveMessage[5]).ToString()
                                + Convert.ToChar(recieveMessage[6]).ToString();
                            switch (Convert.ToInt32(slvErr))
                            {
                                case 0:
                                    CustomDebug.Print("ﾊﾟﾗﾒｰﾀ," + ComAlarm.BccErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return Dunny;
                                case 1:
                                    CustomDebug.Print("ﾊﾟﾗﾒｰﾀ," + ComAlarm.DataFormatErrorSlave.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return Dunny;
                                case 10:
                                    CustomDebug.Print("ﾊﾟﾗﾒｰﾀ," + ComAlarm.CommandError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return Dunny;
                                case 11:
                                    CustomDebug.Print("ﾊﾟﾗﾒｰﾀ," + ComAlarm.NotStartSTX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return Dunny;
                                case 100:
                                    CustomDebug.Print("ﾊﾟﾗﾒｰﾀ," + ComAlarm.NotEndETX.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                                    return Dunny;
                            }
                        }
                        else
                        {
                            recieveMessage.Clear();
                            DiscardInBuffer();
                            sw.Reset();
                            sw.Start();
                            continue;
                        }
                    }
                    if (recieveMessage[recieveMessage.Count - 1] != CalcBCC(recieveMessage))
                    {
                        sw.Stop();
                        CustomDebug.Print("ﾊﾟﾗﾒｰﾀ," + ComAlarm.BccErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                        return Dunny;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (TimeoutException)
            {
                sw.Stop();
                CustomDebug.Print("ﾊﾟﾗﾒｰﾀ," + ComAlarm.TimeoutError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                // Timeout, format and other failures all return Dunny, so to the indexer a failure
                // looks like a reply of four '0' characters.
                return Dunny;
            }
            catch (FormatException)
            {
                sw.Stop();
                CustomDebug.Print("ﾊﾟﾗﾒｰﾀ," + ComAlarm.DataFormatErrorMaster.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                return Dunny;
            }
            catch (Exception)
            {
                sw.Stop();
                CustomDebug.Print("ﾊﾟﾗﾒｰﾀ," + ComAlarm.OtherError.ToString(), sw.ElapsedMilliseconds, recieveMessage);
                return Dunny;
            }
            finally
            {
                if (IsOpen)
                {
                    // No BufferMessage call here, so parameter exchanges never reach the CSV log.
                    DiscardInBuffer();
                    sw.Stop();
                }
            }
        }
        // Reply data sits at indices 4 to 7, after STX, two bytes and the ACK/NAK byte. A shorter
        // reply would throw ArgumentOutOfRangeException at this line, which is outside the try.
        return new byte[] { recieveMessage[4], recieveMessage[5], recieveMessage[6], recieveMessage[7] };
    }

    /// <summary>
    /// [Monitoring]　冷却ﾓｰﾄﾞ 状態変数
    /// ﾌｧﾝの強弱,ﾋｰﾀｰ
    /// [Monitoring] Cooling mode status variable
    /// Strength of fan, heater
    /// </summary>
    public enumRefrigerator RefState
    {

        get
        {

            // Written only by ScanState, so it reflects the last status scan. It stays Off until a
            // scan for an NCB or LTI model succeeds.
            return this.refState;
        }

    }

    // 通信メッセージバッファを生成してCSV形式で出力する処理
    // The process of generating a communication message buffer and outputting it in CSV format
    private void BufferMessage(byte[] send, List<byte> rev)
    {
        // Called from the exchange finally blocks while tempLock is held, so the three lists grow
        // in step.
        lstSend.Add(send);
        lstRev.Add(rev);
        lstTime.Add(DateTime.Now);
        // At sixty entries the batch is written. With only the timer's two queued exchanges per
        // scan and a 1000 ms interval, that is about every 30 seconds.
        if (lstSend.Count >= 60)
        {
            ExportMessage();
        }
    }

    private void ExportMessage()
    {
        // Builds one CSV row per buffered exchange: the time, a localized label chosen from the
        // two command letters, the sent bytes in hex padded to 17 commas, then the reply bytes in
        // hex.
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < lstSend.Count; i++)
        {
            sb.Append(lstTime[i].ToString() + ",");
            string strSend = "";
            string stringSend = "";
            foreach (byte data in lstSend[i])
            {
                // Convert.ToString(data, 16) gives lowercase hex with no leading zero, so STX
                // becomes "2" and 'P' becomes "50".
                strSend += Convert.ToString(data, 16) + ",";
                stringSend += Convert.ToChar(data);
            }
            // Characters 1 and 2 of the sent frame are the command letters, for example "PV". Only
            // 13-byte command frames are buffered, so this substring always exists.
            stringSend = stringSend.Substring(1, 2);
            switch (stringSend)
            {
                case "SV":
                    sb.Append(lag.get_string(Lag.strList.SetTempSet));
                    break;
                case "PV":
                    sb.Append(lag.get_string(Lag.strList.GetMesTemp));
                    break;
                case "SG":
                    sb.Append(lag.get_string(Lag.strList.GetTempSet));
                    break;
                case "MD":
                    sb.Append(lag.get_string(Lag.strList.TempCtrlStartStop));
                    break;
                case "ST":
                    sb.Append(lag.get_string(Lag.strList.GetStat));
                    break;
                case "ML":
                    sb.Append(lag.get_string(Lag.strList.GetModelName));
                    break;
                case "MV":
                    sb.Append(lag.get_string(Lag.strList.GetMV));
                    break;
                case "PL":
                    sb.Append(lag.get_string(Lag.strList.ChangeCool));
                    break;
                case "SR":
                    sb.Append(lag.get_string(Lag.strList.CoolManCtrl));
                    break;
                default:
                    break;
            }
            // A 13-byte command leaves 13 commas, so four more are added to reach 17, and every
            // reply starts in the same column.
            while (strSend.Count(c => c == ',') < 17)
            {
                strSend += ",";
            }
            sb.Append(strSend);
            // Reply bytes follow with no padding, so rows differ in length with the reply size.
            foreach (byte data in lstRev[i])
            {
                sb.Append(Convert.ToString(data, 16) + ",");
            }
            sb.Append("\r\n");

        }

        StreamWriter sw = null;
        try
        {
            // An existing file gets the batch appended, while a new file starts with the localized
            // TimeItemSnd header. The encoding name also comes from lag.
            if (File.Exists(FileName))
            {
                sw = new StreamWriter(new FileStream(FileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite), Encoding.GetEncoding(lag.get_string(Lag.strList.Encode)));
                sw.Write(sb);
            }
            else
            {
                string header = lag.get_string(Lag.strList.TimeItemSnd);

                header += Convert.ToString(sb);
                sw = new StreamWriter(new FileStream(FileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite), Encoding.GetEncoding(lag.get_string(Lag.strList.Encode)));
                sw.Write(header);
            }
        }
        catch (IOException)
        {
            // Only IOException is handled. It shows a message box that waits for the user while
            // this thread still holds tempLock.
            MessageBox.Show(lag.get_string(Lag.strList.File_W_err));
        }
        finally
        {
            if (sw != null)
            {
                sw.Close();
            }
            // The buffers are cleared even when writing failed, so that batch is dropped rather
            // than retried.
            lstTime.Clear();
            lstSend.Clear();
            lstRev.Clear();
        }
    }
}
