/*
 * Lets the user pick a serial port in a small borderless, topmost dialog and tests the port before
 * accepting it. Confirm opens the chosen port with fixed settings, has GetModelName send a request
 * frame and check the framed reply against CalcBCC, and then closes the port again. Only a passing
 * exchange stores the name in BulletinBoard.PortName and sets DialogResult to OK, while every
 * failure sets Cancel. The port list is filled at construction and refilled whenever WndProc sees
 * message 537, and the stored name is reselected each time.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;
using EPMon;

public class ConnectionForm : Form {
    private Lag lag;
    private SerialPort SP;
    private const byte STX = 0x02;
    private const byte ETX = 0x03;
    private const byte ACK = 0x06;
    private const byte NAK = 0x15;
    private const byte SPACE = 0x20;
    private ComboBox cmbComport = new ComboBox();
    private Button[] btnFunction = new Button[2];

    public ConnectionForm(Lag lag) {
        this.lag = lag;
        int cx = (lag.get_language() == Lag.langList.Japanese) ? 150 : 270;
        Size = new Size(cx, 100);
        FormBorderStyle = FormBorderStyle.None;
        StartPosition = FormStartPosition.CenterScreen;
        TopMost = true;
        for (int i = 0; i < btnFunction.Length; i++) {
            btnFunction[i] = new DesignedButton2();
            cx = (lag.get_language() == Lag.langList.Japanese) ? 65 : 125;
            btnFunction[i].Size = new Size(cx, 25);
            // Buttons sit side by side 5 pixels apart. Buttons 125 pixels wide land at x 10 and
            // 140, ending at 265 in the 270 pixel form; buttons 65 pixels wide land at 10 and 80,
            // ending at 145 of 150.
            btnFunction[i].Location = new Point(10 + i * (btnFunction[i].Width + 5), Bottom - 35);
            btnFunction[i].Click += btnFunction_Click;
            Controls.Add(btnFunction[i]);
        }

        btnFunction[0].Text = lag.get_string(Lag.strList.ConfConn);
        btnFunction[1].Text = lag.get_string(Lag.strList.Cancel);
        int comboLeft = (lag.get_language() == Lag.langList.Japanese) ? 20 : 80;
        cmbComport.Size = new Size(100, 25);
        cmbComport.Location = new Point(comboLeft, 20);
        Controls.Add(cmbComport);
        EnumComport();
    }

    protected override void WndProc(ref Message m) {
        if (m.Msg == 537)
        {
            EnumComport();
        }

        base.WndProc(ref m);
    }

    private void EnumComport() {
        // The selection is cleared before the list is refilled. Setting SelectedItem to the stored
        // name then selects it only if the system still reports that port; otherwise nothing is
        // selected.
        cmbComport.SelectedIndex = -1;
        cmbComport.Items.Clear();
        foreach (string name in SerialPort.GetPortNames()) {
            cmbComport.Items.Add(name);
        }
        cmbComport.SelectedItem = BulletinBoard.PortName;
    }

    private void btnFunction_Click(object sender, EventArgs e) {
        if (Equals(sender, btnFunction[0])) {
            // SelectedItem is null when nothing is chosen, and confirm then does nothing.
            if (cmbComport.SelectedItem == null) {
                return;
            }
            SP = new SerialPort();
            SP.PortName = cmbComport.SelectedItem.ToString();
            // Each ReadByte waits at most 500 ms, and the TimeoutException it then throws ends
            // GetModelName with false.
            SP.BaudRate = 31250;
            SP.ReadTimeout = 500;
            SP.DataBits = 8;
            SP.StopBits = StopBits.Two;
            SP.Handshake = Handshake.None;
            SP.Parity = Parity.None;
            try {
                SP.Open();
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message);
                DialogResult = DialogResult.Cancel;
                return;
            }
            // The port is closed on both outcomes, and a failed test leaves BulletinBoard.PortName
            // as it was.
            if (! GetModelName()) {
                SP.Close();
                MessageBoxTimeout.Show(lag.get_string(Lag.strList.DisConnected), "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, 5000);
                DialogResult = DialogResult.Cancel;
                return;
            }
            SP.Close();
            BulletinBoard.PortName = cmbComport.SelectedItem.ToString();
            MessageBoxTimeout.Show(lag.get_string(Lag.strList.Connected), "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, 5000);
            DialogResult = DialogResult.OK;
            Close();
        } else {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }

    /// <summary>
    /// Returns true only for a reply read through ETX that has no NAK at index 3 and whose last
    /// byte matches CalcBCC over it. The first NAK resends the request, and a second NAK returns
    /// false. Any exception, such as a read timeout or a reply shorter than four bytes, is logged
    /// through CustomDebug and gives false.
    /// </summary>
    public bool GetModelName() {
        Stopwatch sw = new Stopwatch();
        sw.Start();
        var ErrorCnt = 0;
        List<byte> Response = new List<byte>();
        // The request frame has 13 bytes: STX, M, L, eight spaces, ETX and the BCC. Traced: 0x02 ^
        // 0x4D ^ 0x4C is 0x03, the spaces cancel in pairs, and ETX 0x03 brings the result to 0x00.
        byte[] Message = new byte[13];
        Message[0] = STX;
        Message[1] = Convert.ToByte('M');
        Message[2] = Convert.ToByte('L');
        Message[3] = SPACE;
        Message[4] = SPACE;
        Message[5] = SPACE;
        Message[6] = SPACE;
        Message[7] = SPACE;
        Message[8] = SPACE;
        Message[9] = SPACE;
        Message[10] = SPACE;
        Message[11] = ETX;
        Message[12] = CalcBCC(Message);
        try {
            while (true) {
                // Send.
                SP.Write(Message, 0, Message.Length);
                // Read.
                var i = 0;
                byte bccCalced8 = 0;
                do {
                    Response.Add(Convert.ToByte(SP.ReadByte()));
                    // Any STX starts a new frame, so bytes that arrive before it are thrown away, and
                    // the index and the running XOR start again with it.
                    if (Response[Response.Count - 1] == STX) {
                        Response.Clear();
                        Response.Add(STX);
                        i = 0;
                        bccCalced8 = 0;
                    }
                    bccCalced8 ^= Response[i];
                    i += 1; ;
                } while (! (Response[i - 1] == ETX));
                
                // When the XOR through ETX is 0x11 or 0x13, no BCC byte is read from the port.
                // Instead 0x12 or 0x14 is appended as the BCC, which is the bumped value
                // CalcBCC(List) gives for those XORs. Otherwise one more byte is read as the BCC.
                if (bccCalced8 == 0x11) {
                    Response.Add(0x12);
                }
                else if (bccCalced8 == 0x13) {
                    Response.Add(0x14);
                }
                else {
                    Response.Add(Convert.ToByte(SP.ReadByte()));
                }
                // The first NAK clears the reply and the input buffer and restarts the stopwatch
                // before the loop resends. Once ErrorCnt reaches 2, the method gives up.
                if (Response[3] == NAK) {
                    sw.Stop();
                    CustomDebug.Print(lag.get_string(Lag.strList.GetModel_NAK) + sw.ElapsedMilliseconds.ToString(), sw.ElapsedMilliseconds, Response);
                    ErrorCnt += 1;
                    if (ErrorCnt > 1) {
                        return false;
                    }
                    else {
                        Response.Clear();
                        SP.DiscardInBuffer();
                        sw.Reset();
                        sw.Start();
                    }
                }
                else {
                    // CalcBCC stops at the first ETX, so the BCC byte after it is not folded into
                    // its own check.
                    if (! (Response[Response.Count - 1] == CalcBCC(Response))) {
                        return false;
                    }
                    else {
                        break;
                    }
                }
            }
        }
        catch (TimeoutException exOut) {
            sw.Stop();
            CustomDebug.Print(lag.get_string(Lag.strList.GetModel_TO), sw.ElapsedMilliseconds, Response);
            return false;
        }
        catch (FormatException ef) {
            sw.Stop();
            CustomDebug.Print(lag.get_string(Lag.strList.GetModel_FMT), sw.ElapsedMilliseconds, Response);
            return false;
        }
        catch {
            sw.Stop();
            CustomDebug.Print(lag.get_string(Lag.strList.GetModel_OTH), sw.ElapsedMilliseconds, Response);
            return false;
        }
        finally {
            // This runs on every exit, so bytes left unread are dropped from the input buffer
            // while the port is open.
            if (SP.IsOpen) {
                SP.DiscardInBuffer();
                sw.Stop();
            }
        }

        return true;
    }

    /// <summary>
    /// XOR of all bytes from index 0 up to and including the first ETX, and never past index 14.
    /// Example: STX 0x02 ^ ETX 0x03 alone gives 0x01. As in Temp, 0x11 and 0x13 are bumped by one,
    /// the value that GetModelName puts in place of the BCC the device leaves out.
    /// </summary>
    private byte CalcBCC(List<byte> Message) {
        byte bytResult = 0;
        var i = 0;
        do {
            bytResult ^= Message[i];
            if (Message[i] == ETX) {
                break ;
            }
            if (i >= 14) {
                break ;
            }
            i += 1; ;
        } while (true);
        if (bytResult == 0x11 || bytResult == 0x13) {
            bytResult++;
        }
        return bytResult;
    }

    /// <summary>
    /// Computes the same XOR as the List overload but without the 0x11 and 0x13 bump; it is used
    /// for the outgoing request.
    /// </summary>
    private byte CalcBCC(byte[] Message) {
        byte bytResult = 0;
        var i = 0;
        do {
            bytResult ^= Message[i] ;
            if (Message[i] == ETX) {
                break ;
            }
            if (i >= 14) {
                break ;
            }
            i += 1; ;
        } while (true);
        return bytResult;
    }

    /// <summary>
    /// Keeps names of at least four characters that start with COM and end in an integer, ordered
    /// by that number. The array keeps the input length, so slots for dropped names stay null at
    /// the end: COM10, COM3, LPT1 gives COM3, COM10, null.
    /// </summary>
    private string[] ComSort(string[] ports) {
        SortedList<int, string> buf = new SortedList<int, string>();
        string[] result = new string[ports.Length]; 

        for (var i = 0 ; i < ports.Length; i++) {
            var length = ports[i].Length ;
            if (length >= 4)
            {
                if (ports[i].Substring(0, 3).Equals("COM"))
                {
                    var digits = ports[i].Substring (3, length - 3);
                    try {
                        var num = Convert.ToInt32(digits);
                        // A repeated number makes Add throw and a non-numeric suffix makes ToInt32
                        // throw; both are swallowed, so that name is left out.
                        buf.Add(num, ports[i]);
                    }
                    catch (Exception ex) {
                    }
                }
            }
        }
        var cnt = 0;
        foreach (string port in buf.Values) {
            result[cnt] = port;
            cnt += 1; ;
        }
        return result;
    }
}
