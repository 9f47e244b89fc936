/*
 * Provides numeric entry boxes for WinForms that accept only a value within a low and high limit
 * and show it with a fixed number of decimal digits. TextBoxForGeneral filters keystrokes typed on
 * a physical keyboard. On Enter, its CheckText either restores the value captured when focus
 * arrived (when the input is empty, out of range or unparsable) or reformats and commits the
 * input, then raises EndEdit. TextBoxWithKeyBoard runs the same check, but its input comes from a
 * TenKeyBoard form it opens on mouse down. The keypad sends key names through a delRecievText
 * delegate to RecieveText, which edits the text and on "Enter" commits and hides the keypad. In
 * both boxes the isComplete flag makes the Text setter paint the box white for a committed value
 * or yellow while editing. A static flag shared by every keypad box lets only one keypad be open
 * at a time.
 */
namespace EPMon {
    using System;
    using System.Windows.Forms;
    using System.Drawing;

    /// <summary>
    /// Carries nothing beyond EventArgs.
    /// </summary>
    public class EndEditEventArgs : EventArgs {
        public EndEditEventArgs() {
        }
    }

    /// <summary>
    /// A typed-input box whose CheckText formats 0 to 3 decimal digits. A NODD above 3 matches no
    /// case in either switch, so Enter leaves the text as typed and only raises EndEdit.
    /// </summary>
    public class TextBoxForGeneral : TextBox {
        /// <summary>
        /// Neither delegate passes a sender, so a handler shared by several boxes cannot tell which
        /// box raised the event.
        /// </summary>
        public delegate void BeginEditEventHandler();
        public delegate void EndEditEventHandler();
        /// <summary>
        /// Both events are invoked directly, without a null test, so handlers must be attached
        /// before the user edits. Only the last EndEdit call in CheckText is wrapped in a catch.
        /// </summary>
        public event EndEditEventHandler EndEdit;
        public event BeginEditEventHandler BeginEdit;
        /// <summary>
        /// Supplies the font name for the constructor and the localized separator placed between
        /// the limits in the tooltip.
        /// </summary>
        private Lag lag;
        /// <summary>
        /// Hi and Low are inclusive bounds. CheckText rejects only values strictly above Hi or
        /// below Low, so a value equal to either limit is accepted.
        /// </summary>
        private float Hi;
        private float Low;
        /// <summary>
        /// Holds the value to restore when input is rejected. It is captured on focus and
        /// overwritten after each successful commit.
        /// </summary>
        private float OldValue;
        /// <summary>
        /// Number of decimal digits. It selects the format in CheckText and decides whether the dot
        /// key is accepted.
        /// </summary>
        public byte NODD;
        private ToolTip tp;
        /// <summary>
        /// True while the shown text is a committed value. It starts true, so text assigned before
        /// any edit paints the box white and raises no BeginEdit.
        /// </summary>
        private bool isComplete = true;

        /// <summary>
        /// The length argument becomes MaxLength, which limits only what the user types, not text
        /// assigned in code. The box gets a fixed 90x18 size and a 10-point font whose name comes
        /// from lag.
        /// </summary>
        public TextBoxForGeneral(Lag lag, byte NumberOfDecimalDigit, byte length, float hilimit, float lowlimit) {
            this.lag = lag;
            String fontName = lag.get_string(Lag.strList.Font);

            this.BackColor = Color.White;
            this.Size = new Size(90, 18);
            this.BorderStyle = BorderStyle.Fixed3D;
            this.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Font = new Font(fontName, 10, FontStyle.Regular);
            this.MaxLength = length;
            this.Hi = hilimit;
            this.Low = lowlimit;
            this.NODD = NumberOfDecimalDigit;
        }

        /// <summary>
        /// 入力可能ハイリミット値
        /// </summary>
        public float HiLimit {
            get {
                return Hi;
            }
            set {
                // Changing a limit does not re-check text already shown; the new bound applies at
                // the next Enter.
                Hi = value;
            }
        }
        /// <summary>
        /// 入力可能ロウリミット値
        /// </summary>
        public float LowLimit {
            get {
                return Low;
            }
            set {
                Low = value;
            }
        }

        /// <summary>
        /// ECElement Control Class MouseOver Method
        /// </summary>
        protected override void OnMouseEnter(EventArgs e) {
            // Created once on the first hover and reused afterwards.
            if (tp == null) {
                tp = new ToolTip();
            }
            // Rebuilt on every hover, so it always shows the current limits. The numbers are
            // concatenated as their default ToString forms: Low -5 and Hi 100 give "input
            // range-5", then the localized separator, then "100".
            String str = "input range" + Low.ToString() + lag.get_string(Lag.strList.FromTo) + Hi.ToString() + Environment.NewLine;
            str += "yellow when value changed" + Environment.NewLine;
            str += "Press\"Enter key\" when value is fixed" + Environment.NewLine;
            str += "if input value or format is incorrect, come back to previous value.";
            tp.SetToolTip(this, str);
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// 数値入力が完了したかを返す
        /// </summary>
        public bool IsComplete {
            // False from the first accepted edit key until CheckText writes a committed value.
            get {
                return isComplete;
            }
        }

        /// <summary>
        /// ECElement Control Class When Key is pressed
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e) {
            // Delete is caught here because it produces no KeyPress character. It marks the edit
            // begun on every press, even when there is nothing to its right to delete.
            if (e.KeyCode == Keys.Delete) {
                //TextBoxを空にした
                isComplete = false;
                this.BackColor = Color.Yellow;
                BeginEdit();
            } else if (e.KeyCode == Keys.Enter) {
                //Enterが押され入力が確定したとき

                CheckText();

            }
            // Called after the local handling, so KeyDown subscribers see the box already yellow
            // and BeginEdit already raised.
            base.OnKeyDown(e);
        }

        /// <summary>
        /// ECElement Control Class When Key is pressed
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e) {
            // The rules below check the whole current Text, not the caret or selection, and run
            // before the key is inserted. Digits and backspace (char 8) are always accepted. A dot
            // is accepted only when NODD is above 0, the text is non-empty and holds no dot. A
            // minus is accepted only when Low is negative and the text is empty. Any other key is
            // swallowed by setting Handled. Example: Low -10, NODD 1, empty box: '-' is accepted,
            // then '.' is accepted because the text "-" is non-empty, giving "-.", which CheckText
            // sends to its catch.
            if (Low >= 0) {
                //零以上しか入力できない時
                if (NODD > 0) {
                    //小数点以下が存在するとき
                    if (e.KeyChar == '.') {
                        //. だった時
                        if (Text.IndexOf(".") >= 0 || Text.Length == 0) {
                            //すでに . が存在するorテキストが空だった
                            e.Handled = true;
                        } else {
                            // Every accepted key, not only the first, clears isComplete, paints
                            // the box yellow and raises BeginEdit again.
                            isComplete = false;
                            this.BackColor = Color.Yellow;
                            BeginEdit();
                        }
                    } else if (e.KeyChar < '0' || e.KeyChar > '9') {
                        //ナンバーキー又は -（マイナス） キーー又は backspace 以外だった時
                        if (e.KeyChar != 8) {
                            // Setting Handled keeps TextBox from inserting the character.
                            e.Handled = true;
                        } else {
                            isComplete = false;
                            this.BackColor = Color.Yellow;
                            BeginEdit();
                        }
                    } else {
                        isComplete = false;
                        this.BackColor = Color.Yellow;
                        BeginEdit();
                    }
                } else {
                    //小数点以下が存在しないとき
                    if (e.KeyChar < '0' || e.KeyChar > '9') {
                        //ナンバーキー又は -（マイナス） キーー又は backspace 以外だった時
                        if (e.KeyChar != 8) {
                            e.Handled = true;
                        } else {
                            isComplete = false;
                            this.BackColor = Color.Yellow;
                            BeginEdit();
                        }
                    } else {
                        isComplete = false;
                        this.BackColor = Color.Yellow;
                        BeginEdit();
                    }
                }
            } else {
                //マイナスが入力できる時
                if (NODD > 0) {
                    //小数点以下が存在するとき
                    if (e.KeyChar == '.') {
                        //. だった時
                        if (Text.IndexOf(".") >= 0 || Text.Length == 0) {
                            //すでに . が存在するorテキストが空だった
                            e.Handled = true;
                        } else {
                            isComplete = false;
                            this.BackColor = Color.Yellow;
                            BeginEdit();
                        }
                    } else if (e.KeyChar == '-') {
                        //マイナスだった時
                        if (Text.IndexOf("-") >= 0 || Text.Length > 0) {
                            //すでにマイナスが存在するor何かテキストが入力されている
                            e.Handled = true;
                        } else {
                            isComplete = false;
                            this.BackColor = Color.Yellow;
                            BeginEdit();
                        }
                    } else if (e.KeyChar < '0' || e.KeyChar > '9') {
                        //ナンバーキー又は -（マイナス） キーー又は backspace 以外だった時
                        if (e.KeyChar != 8) {
                            e.Handled = true;
                        } else {
                            isComplete = false;
                            this.BackColor = Color.Yellow;
                            BeginEdit();
                        }
                    } else {
                        isComplete = false;
                        this.BackColor = Color.Yellow;
                        BeginEdit();
                    }
                } else {
                    //小数点以下が存在しないとき
                    if (e.KeyChar == '-') {
                        //マイナスだった時
                        if (Text.IndexOf("-") >= 0 || Text.Length > 0) {
                            //すでにマイナスが存在するor何かテキストが入力されている
                            e.Handled = true;
                        } else {
                            isComplete = false;
                            this.BackColor = Color.Yellow;
                            BeginEdit();
                        }
                    } else if (e.KeyChar < '0' || e.KeyChar > '9') {
                        //ナンバーキー又は -（マイナス） キーー又は backspace 以外だった時
                        if (e.KeyChar != 8) {
                            e.Handled = true;
                        } else {
                            isComplete = false;
                            this.BackColor = Color.Yellow;
                            BeginEdit();
                        }
                    } else {
                        isComplete = false;
                        this.BackColor = Color.Yellow;
                        BeginEdit();
                    }
                }
            }
            // Runs for accepted and rejected keys alike. A rejected key already has Handled set,
            // so it is not inserted.
            base.OnKeyPress(e);
        }

        /// <summary>
        ///  TextBoxの Setプロパティを有効にして、判断を変更
        /// </summary>
        public override string Text {
            get {
                return base.Text;
            }
            // Runs on every assignment, including those made by CheckText. CheckText sets
            // isComplete to true before each write, so its writes paint the box white and raise no
            // BeginEdit. Any write made while isComplete is false raises BeginEdit.
            set {
                //書き込みがあったとき

                if (isComplete) {
                    this.BackColor = Color.White;
                } else {
                    this.BackColor = Color.Yellow;
                    BeginEdit();
                }
                // The colour changes before the text is stored, so TextChanged handlers already
                // see the new colour.
                base.Text = value;
            }
        }

        /// <summary>
        /// 値入力完了時入力された値がちゃんと異性区域内か検査する
        /// NODDは 小数点桁数 の設定値
        /// </summary>
        private void CheckText() {

            //数値入力区域外だったり形式が間違っていたりしたとき,ここで形式の修正を行う
            try {
                // Convert.ToSingle parses with the current culture and throws on text such as "-"
                // or "-.". The bare catch below takes every such failure. Example: NODD 1, Low 0,
                // Hi 50, input "72.5": 72.5 > 50, so the text becomes OldValue formatted with one
                // digit, a message is shown and EndEdit is raised. The method then returns without
                // changing OldValue.
                switch (NODD) {
                    case 0:
                        //整数値で切るとき
                        if (Text.Length <= 0) {
                            isComplete = true;
                            // Uses base.Text so the setter does not raise BeginEdit. It then calls
                            // CheckText again on the restored text, which raises EndEdit once.
                            base.Text = string.Format("{0:0}", OldValue);
                            CheckText();
                            return;
                        }

                        // The text is parsed twice, once for each bound.
                        if (Convert.ToSingle(Text) > Hi || Convert.ToSingle(Text) < Low) {
                            //もしイニシャルセッティングが設定範囲外だったら
                            //数値を正確に形成したことを保存
                            isComplete = true;
                            Text = string.Format("{0:0}", OldValue);
                            // Shown after the old value is restored, so the box already displays
                            // it while the message is up.
                            MessageBoxTimeout.Show("input is not within setting range,\r\ncome back to original value", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, 5000);

                            // EndEdit is raised for a rejected value too. Handlers then read the
                            // restored text, not the input.
                            EndEdit();
                            return;
                        }
                        break;
                    case 1:
                        //小数点以下を１桁で切るとき
                        if (Text.Length <= 0 || Text == ".") {
                            isComplete = true;
                            Text = string.Format("{0:0.0}", OldValue);

                            EndEdit();
                            return;
                        }

                        if (Convert.ToSingle(Text) > Hi || Convert.ToSingle(Text) < Low) {
                            //もしイニシャルセッティングが設定範囲外だったら
                            //数値を正確に形成したことを保存
                            isComplete = true;
                            Text = string.Format("{0:0.0}", OldValue);
                            MessageBoxTimeout.Show("input is not within setting range,\r\ncome back to original value", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, 5000);

                            EndEdit();
                            return;
                        }
                        break;
                    case 2:
                        //小数点以下を２桁で切るとき
                        if (Text.Length <= 0 || Text == ".") {
                            isComplete = true;
                            Text = string.Format("{0:0.00}", OldValue);

                            EndEdit();
                            return;
                        }

                        if (Convert.ToSingle(Text) > Hi || Convert.ToSingle(Text) < Low) {
                            //もしイニシャルセッティングが設定範囲外だったら
                            //数値を正確に形成したことを保存
                            isComplete = true;
                            Text = string.Format("{0:0.00}", OldValue);
                            MessageBoxTimeout.Show("input is not within setting range,\r\ncome back to original value", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, 5000);

                            EndEdit();
                            return;
                        }
                        break;
                    case 3:
                        //小数点以下を３桁で切るとき
                        if (Text.Length <= 0 || Text == ".") {
                            isComplete = true;
                            Text = string.Format("{0:0.000}", OldValue);
                            EndEdit();
                            return;
                        }

                        if (Convert.ToSingle(Text) > Hi || Convert.ToSingle(Text) < Low) {
                            //もしイニシャルセッティングが設定範囲外だったら
                            //数値を正確に形成したことを保存
                            isComplete = true;
                            Text = string.Format("{0:0.000}", OldValue);
                            MessageBoxTimeout.Show("input is not within setting range,\r\ncome back to original value", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, 5000);

                            EndEdit();
                            return;
                        }
                        break;
                }
            } catch {
                // Text that is no number, such as a lone "-", goes back to the value held before
                // editing, which the switch below formats and commits.
                base.Text = OldValue.ToString();
            }

            //数値を正確に形成したことを保存
            switch (NODD) {
                // Reformats the parsed value to NODD digits and records it as the new OldValue.
                // Example: NODD 2, text "3.1" becomes "3.10" and OldValue becomes 3.1; NODD 0,
                // text "007" becomes "7".
                case 0:
                    isComplete = true;
                    Text = string.Format("{0:0}", Convert.ToSingle(Text));
                    // Parsing the "{0:0}" output as an integer works because that format never
                    // emits a decimal point. The integer is then stored in the float field.
                    OldValue = Convert.ToInt32(Text);
                    break;
                case 1:
                    isComplete = true;
                    Text = string.Format("{0:0.0}", Convert.ToSingle(Text));
                    OldValue = Convert.ToSingle(Text);
                    break;
                case 2:
                    isComplete = true;
                    Text = string.Format("{0:0.00}", Convert.ToSingle(Text));
                    OldValue = Convert.ToSingle(Text);
                    break;
                case 3:
                    isComplete = true;
                    Text = string.Format("{0:0.000}", Convert.ToSingle(Text));
                    OldValue = Convert.ToSingle(Text);
                    break;
            }

            // EndEdit is raised once per successful commit. The catch also absorbs the
            // NullReferenceException thrown when no handler is attached.
            try {
                EndEdit();
            } catch (System.NullReferenceException) {
                //Program終了時にエラー吐くんでtry-catchしときます
            }
        }

        /// <summary>
        /// TextBoxにフォーカスが当たった(Tabでも良い)時に前の値を保存しておく
        /// </summary>
        protected override void OnGotFocus(EventArgs e) {
            try {
                // Captures the value to fall back on. Text that is not a number, including an
                // empty box, gives 0. Only FormatException is caught.
                OldValue = Convert.ToSingle(Text);
            } catch (FormatException) {
                OldValue = 0;
            }
            base.OnGotFocus(e);
        }

        /// <summary>
        /// True whenever NODD is non-zero.
        /// </summary>
        public bool isDecimalDigit {
            get {
                if (NODD == 0) {
                    return false;
                } else {
                    return true;
                }
            }
        }
    }

    /// <summary>
    /// A touch-input box whose values arrive from a TenKeyBoard. CheckText here formats 0 to 4
    /// decimal digits. While an edit is open the box is disabled, so it takes no mouse or keyboard
    /// input until a commit re-enables it through the Text setter.
    /// </summary>
    public class TextBoxWithKeyBoard : TextBox {
        /// <summary>
        /// These delegates pass the raising box, so one handler can serve several boxes.
        /// </summary>
        public delegate void BeginEditEventHandler(object sender);
        public delegate void EndEditEventHandler(object sender);
        public event EndEditEventHandler EndEdit;
        public event BeginEditEventHandler BeginEdit;

        private Lag lag;
        /// <summary>
        /// One keypad per box. It is built in InitSetting and rebuilt in OnMouseDown once a Close
        /// has disposed it.
        /// </summary>
        private TenKeyBoard keyBoard;
        private float Hi;
        private float Low;
        private float OldValue;
        /// <summary>
        /// Private and set only through ChangeResolution, which also sizes MaxLength to match.
        /// </summary>
        private byte NODD;
        private ToolTip tp;
        /// <summary>
        /// Static, so it is shared by every TextBoxWithKeyBoard. A click on any box is ignored
        /// while any keypad is open. It is set in OnMouseDown and cleared by the keypad's Enter
        /// path or by the keypad through the DelIsShown delegate.
        /// </summary>
        private static bool isShown = false;
        private bool isComplete = true;
        /// <summary>
        /// Same values as TenKeyBoard's constants. The keypad's WndProc tests its own WM_USER,
        /// which equals this one.
        /// </summary>
        public const int WM_COPYDATA = 0x004A;
        public const int WM_USER = 0x0400 + 5;
        public const int WM_MOUSEMOVE = 0x0200;
        /// <summary>
        /// Mouse Left Button Down : 513(&H201)
        /// </summary>
        public const int WM_LBUTTONDOWN = 0x0201;
        const int WM_RBUTTONDOWN = WM_LBUTTONDOWN;

        [System.Runtime.InteropServices.DllImportAttribute("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, Boolean bRevert);

        [System.Runtime.InteropServices.DllImportAttribute("user32.dll")]
        private static extern int GetMenuItemCount(IntPtr hMenu);

        [System.Runtime.InteropServices.DllImportAttribute("user32.dll")]
        private static extern bool DrawMenuBar(IntPtr hWnd);

        [System.Runtime.InteropServices.DllImportAttribute("user32.dll")]
        private static extern bool RemoveMenu(IntPtr hMenu, uint uPosition, uint uFlags);

        /// <summary>
        /// 指定したクラス名やウィンドウ名をもつウィンドウのHandleを取得
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Sequential field layout for a WM_COPYDATA payload sent through the first SendMessage
        /// overload.
        /// </summary>
        public struct COPYDATASTRUCT {
            public int dwData;
            public int cbData;
            public string lpData;
        }
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern int SendMessage(int hWnd, int Msg, int wParam, ref COPYDATASTRUCT lParam);

        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// The constructor only stores lag, which InitSetting needs for the font name and the
        /// keypad.
        /// </summary>
        public TextBoxWithKeyBoard(Lag lag, byte NumberOfDecimalDigit, float hilimit, float lowlimit) {
            this.lag = lag;

            InitSetting(NumberOfDecimalDigit, hilimit, lowlimit);
        }
        private void InitSetting(byte NumberOfDecimalDigit, float hilimit, float lowlimit) {
            this.BorderStyle = BorderStyle.Fixed3D;
            this.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;

            // The point size is half the current height, rounded by Convert.ToInt32 (a height of
            // 40 gives 20).
            this.Font = new Font(lag.get_string(Lag.strList.Font), Convert.ToInt32(this.Height / 2f), FontStyle.Bold);
            // Must run before the keypad setup below, because EnableDot reads the NODD field that
            // ChangeResolution sets.
            ChangeResolution(NumberOfDecimalDigit, hilimit, lowlimit);
            // Binds RecieveText, so every keypad press is handled by this box.
            delRecievText dt = new delRecievText(RecieveText);
            keyBoard = new TenKeyBoard(lag, dt);
            //マイナスを入力できるかどうか
            if (lowlimit < 0) {
                keyBoard.EnableMinus = true;
            } else {
                keyBoard.EnableMinus = false;
            }
            //.を入力できるかどうか
            if (NODD == 0) {
                keyBoard.EnableDot = false;
            } else {
                keyBoard.EnableDot = true;
            }
            keyBoard.Deactivate += new System.EventHandler(keyBoard_Deactivate);
            // The keypad is created hidden; OnMouseDown shows it.
            keyBoard.Hide();
        }
        /// <summary>
        /// 分解能を変更する時コールされる
        /// </summary>
        public void ChangeResolution(byte NumberOfDecimalDigit, float hilimit, float lowlimit) {
            // MaxLength is the length of the longer limit string, plus one per decimal digit and
            // one for the dot when NODD is above 0. Example: Hi 100, Low -5, NODD 2: "100" (3) is
            // at least "-5" (2), so MaxLength is 3+2+1 = 6, which fits "100.00". An existing
            // keypad keeps the minus and dot visibility set when it was created.
            String HiStr = hilimit.ToString();
            String LowStr = lowlimit.ToString();
            if (HiStr.Length >= LowStr.Length) {
                //入力できる最大文字数を文字の長いほうに設定
                if (NumberOfDecimalDigit == 0) {
                    this.MaxLength = HiStr.Length;
                } else {
                    this.MaxLength = HiStr.Length + NumberOfDecimalDigit + 1;
                }
            } else {
                if (NumberOfDecimalDigit == 0) {
                    this.MaxLength = LowStr.Length;
                } else {
                    this.MaxLength = LowStr.Length + NumberOfDecimalDigit + 1;
                }
            }
            this.Hi = hilimit;
            this.Low = lowlimit;
            this.NODD = NumberOfDecimalDigit;
        }
        /// <summary>
        /// Attached to the keypad's Deactivate. It does nothing, so the keypad stays open when it
        /// loses focus.
        /// </summary>
        private void keyBoard_Deactivate(object sender, EventArgs e) {
        }

        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);

            // Rebuilt on every resize at half the height, bold, with a fixed font family rather
            // than the lag font. Convert.ToInt32 rounds half to even: height 25 gives 12.5, which
            // becomes 12. A height below 2 gives size 0, which the Font constructor rejects.
            this.Font = new Font("ＭＳ Ｐ ゴシック", Convert.ToInt32(this.Height / 2f), FontStyle.Bold);
        }

        /// <summary>
        /// 入力可能ハイリミット値
        /// </summary>
        public float HiLimit {
            get {
                return Hi;
            }
            // Recomputes MaxLength with the same rule as ChangeResolution, using the current Low
            // and NODD.
            set {
                //入力できる最大文字数を文字の長いほうに設定
                String HiStr = value.ToString();
                String LowStr = this.Low.ToString();
                if (HiStr.Length >= LowStr.Length) {
                    if (NODD == 0) {
                        this.MaxLength = HiStr.Length;
                    } else {
                        this.MaxLength = HiStr.Length + NODD + 1;
                    }
                } else {
                    if (NODD == 0) {
                        this.MaxLength = LowStr.Length;
                    } else {
                        this.MaxLength = LowStr.Length + NODD + 1;
                    }
                }
                this.Hi = value;
            }
        }

        /// <summary>
        /// 入力可能ロウリミット値
        /// </summary>
        public float LowLimit {
            get {
                return Low;
            }
            set {
                // Unlike HiLimit, this setter leaves MaxLength unchanged.
                Low = value;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            // Returning before base.OnMouseDown swallows the click entirely, so MouseDown
            // subscribers do not see it.
            if (isShown) {
                //もしほかのキーボードが開かれていたら
                //開かない
                return;
            }
            isComplete = false;
            this.BackColor = Color.Yellow;
            // Disabling the box also makes it ignore further clicks until a commit re-enables it.
            this.Enabled = false;
            // Raised once each time the keypad is opened.
            BeginEdit(this);

            // A keypad closed through its WndProc is disposed, so the next open needs a new
            // instance with the minus and dot keys set again.
            if (keyBoard == null || keyBoard.IsDisposed) {
                //キーボードはDisposeされたか初めて開かれるとnew
                //instanceしてもらえる
                delRecievText dt = new delRecievText(RecieveText);
                keyBoard = new TenKeyBoard(lag, dt);
                //マイナスを入力できるかどうか
                if (Low < 0) {
                    keyBoard.EnableMinus = true;
                } else {
                    keyBoard.EnableMinus = false;
                }
                //.を入力できるかどうか
                if (NODD == 0) {
                    keyBoard.EnableDot = false;
                } else {
                    keyBoard.EnableDot = true;
                }
                keyBoard.Deactivate += new System.EventHandler(keyBoard_Deactivate);
                keyBoard.Hide();
            }
            // The delegate is handed over before Show, on every open, so the keypad's WndProc can
            // update the shared flag.
            DelIsShown changeFlagIsShown = new DelIsShown(isShownDelegate);
            keyBoard.RecieveDelegate(changeFlagIsShown);
            keyBoard.Show();
            isShown = true;

            base.OnMouseDown(e);
        }

        private void isShownDelegate(bool data) {
            isShown = data;
        }

        /// <summary>
        /// ECElement Control Class MouseOver Method
        /// </summary>
        protected override void OnMouseEnter(EventArgs e) {
            if (tp == null) {
                tp = new ToolTip();
            }
            // Built from localized strings with the limits between them: InputRange, then "-5",
            // then FromTo, then "100".
            String str = lag.get_string(Lag.strList.InputRange);
            str += this.LowLimit.ToString();
            str += lag.get_string(Lag.strList.FromTo);
            str += this.HiLimit.ToString();
            tp.SetToolTip(this, str);
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// 数値入力が完了したかを返す
        /// </summary>
        public bool IsComplete {
            get {
                return isComplete;
            }
        }

        /// <summary>
        /// ECElement Control Class When Key is pressed
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e) {
            if (e.KeyCode == Keys.Delete) {
                //TextBoxを空にした
                isComplete = false;
                this.BackColor = Color.Yellow;
                // Delete here raises no BeginEdit, and disabling the box ends keyboard input until
                // a commit.
                this.Enabled = false;
                //ただし、キーボードで空にしている最中はイベント発生無し
            } else if (e.KeyCode == Keys.Enter) {
                //Enterが押され入力が確定したとき
                CheckText();
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// ECElement Control Class When Key is pressed
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e) {
            // A minus is always rejected from the physical keyboard; a negative value can only be
            // entered through the keypad's minus key. Accepted keys disable the box but raise no
            // BeginEdit.
            if (NODD > 0) {
                //小数点以下が存在する時
                if (e.KeyChar == '.') {
                    //. だった時
                    if (Text.IndexOf(".") >= 0 || Text.Length == 0) {
                        //すでに . が存在するorテキストが空だった
                        e.Handled = true;
                    } else {
                        isComplete = false;
                        this.Enabled = false;
                        this.BackColor = Color.Yellow;
                    }
                } else if (e.KeyChar < '0' || e.KeyChar > '9') {
                    //ナンバーキー又は backspace 以外だった時
                    if (e.KeyChar != 8) {
                        e.Handled = true;
                    } else {
                        isComplete = false;
                        this.Enabled = false;
                        this.BackColor = Color.Yellow;
                    }
                } else {
                    isComplete = false;
                    this.Enabled = false;
                    this.BackColor = Color.Yellow;
                }
            } else {
                //小数点以下が存在しない時
                if (e.KeyChar < '0' || e.KeyChar > '9') {
                    //ナンバーキー又は backspace 以外だった時
                    if (e.KeyChar != 8) {
                        e.Handled = true;
                    } else {
                        isComplete = false;
                        this.Enabled = false;
                        this.BackColor = Color.Yellow;
                    }
                } else {
                    isComplete = false;
                    this.Enabled = false;
                    this.BackColor = Color.Yellow;
                }
            }
            base.OnKeyPress(e);
        }

        /// <summary>
        ///  TextBoxの Setプロパティを有効にして、判断を変更
        /// </summary>
        public override string Text {
            get {
                return base.Text;
            }
            // Besides the colour, this setter toggles Enabled. Keypad writes made while isComplete
            // is false keep the box disabled and yellow. A commit, which sets isComplete to true
            // first, re-enables it and paints it white.
            set {
                //書き込みがあったとき

                if (isComplete) {
                    this.BackColor = Color.White;
                    this.Enabled = true;
                } else {
                    this.BackColor = Color.Yellow;
                    this.Enabled = false;
                }
                base.Text = value;
            }
        }

        /// <summary>
        /// 値入力完了時入力された値がちゃんと異性区域内か検査する
        /// NODDは 小数点桁数 の設定値
        /// </summary>
        private void CheckText() {

            //数値入力区域外だったり形式が間違っていたりしたとき,ここで形式の修正を行う
            try {
                // A lone "-" counts as empty here, next to "" and ".". The range message is built
                // from localized strings with the limits. A NODD above 4 matches no case in either
                // switch, so the method returns without formatting, committing or raising EndEdit,
                // and the box stays disabled.
                switch (NODD) {
                    case 0:
                        //整数値で切るとき
                        if (Text.Length <= 0 || Text == "-") {
                            isComplete = true;
                            Text = string.Format("{0:0}", OldValue);
                            // EndEdit calls in this class are not wrapped in a catch, so a handler
                            // must be attached.
                            EndEdit(this);
                            return;
                        }

                        if (Convert.ToSingle(Text) > Hi || Convert.ToSingle(Text) < Low) {
                            //もしイニシャルセッティングが設定範囲外だったら
                            //数値を正確に形成したことを保存
                            isComplete = true;
                            Text = string.Format("{0:0}", OldValue);
                            MessageBoxTimeout.Show(lag.get_string(Lag.strList.InputRange) + Low.ToString() +
                                lag.get_string(Lag.strList.FromTo) + Hi.ToString(),
                                "Information", MessageBoxButtons.OK,
                                MessageBoxIcon.Information, 5000);
                            EndEdit(this);
                            return;
                        }
                        break;
                    case 1:
                        //小数点以下を１桁で切るとき
                        if (Text.Length <= 0 || Text == "." || Text == "-") {
                            isComplete = true;
                            Text = string.Format("{0:0.0}", OldValue);
                            EndEdit(this);
                            return;
                        }

                        if (Convert.ToSingle(Text) > Hi || Convert.ToSingle(Text) < Low) {
                            //もしイニシャルセッティングが設定範囲外だったら
                            //数値を正確に形成したことを保存
                            isComplete = true;
                            Text = string.Format("{0:0.0}", OldValue);
                            MessageBoxTimeout.Show(lag.get_string(Lag.strList.InputRange) + Low.ToString() +
                                lag.get_string(Lag.strList.FromTo) + Hi.ToString(),
                                "Information", MessageBoxButtons.OK,
                                MessageBoxIcon.Information, 5000);
                            EndEdit(this);
                            return;
                        }
                        break;
                    case 2:
                        //小数点以下を２桁で切るとき
                        if (Text.Length <= 0 || Text == "." || Text == "-") {
                            isComplete = true;
                            Text = string.Format("{0:0.00}", OldValue);
                            EndEdit(this);
                            return;
                        }

                        if (Convert.ToSingle(Text) > Hi || Convert.ToSingle(Text) < Low) {
                            //もしイニシャルセッティングが設定範囲外だったら
                            //数値を正確に形成したことを保存
                            isComplete = true;
                            Text = string.Format("{0:0.00}", OldValue);
                            MessageBoxTimeout.Show(lag.get_string(Lag.strList.InputRange) + Low.ToString() +
                                lag.get_string(Lag.strList.FromTo) + Hi.ToString(),
                                "Information", MessageBoxButtons.OK,
                                MessageBoxIcon.Information, 5000);
                            EndEdit(this);
                            return;
                        }
                        break;
                    case 3:
                        //小数点以下を３桁で切るとき
                        if (Text.Length <= 0 || Text == "." || Text == "-") {
                            isComplete = true;
                            Text = string.Format("{0:0.000}", OldValue);
                            EndEdit(this);
                            return;
                        }

                        if (Convert.ToSingle(Text) > Hi || Convert.ToSingle(Text) < Low) {
                            //もしイニシャルセッティングが設定範囲外だったら
                            //数値を正確に形成したことを保存
                            isComplete = true;
                            Text = string.Format("{0:0.000}", OldValue);
                            MessageBoxTimeout.Show(lag.get_string(Lag.strList.InputRange) + Low.ToString() +
                                lag.get_string(Lag.strList.FromTo) + Hi.ToString(),
                                "Information", MessageBoxButtons.OK,
                                MessageBoxIcon.Information, 5000);
                            EndEdit(this);
                            return;
                        }
                        break;
                    case 4:
                        //小数点以下を４桁で切るとき
                        if (Text.Length <= 0 || Text == "." || Text == "-") {
                            isComplete = true;
                            Text = string.Format("{0:0.0000}", OldValue);
                            EndEdit(this);
                            return;
                        }

                        if (Convert.ToSingle(Text) > Hi || Convert.ToSingle(Text) < Low) {
                            //もしイニシャルセッティングが設定範囲外だったら
                            //数値を正確に形成したことを保存
                            isComplete = true;
                            Text = string.Format("{0:0.0000}", OldValue);
                            MessageBoxTimeout.Show(lag.get_string(Lag.strList.InputRange) + Low.ToString() +
                                lag.get_string(Lag.strList.FromTo) + Hi.ToString(),
                                "Information", MessageBoxButtons.OK,
                                MessageBoxIcon.Information, 5000);
                            EndEdit(this);
                            return;
                        }
                        break;
                }
            } catch {
                // Text that is no number, such as "-." from the keypad, goes back to the value held
                // before editing, which the switch below formats and commits.
                base.Text = OldValue.ToString();
            }

            //数値を正確に形成したことを保存
            switch (NODD) {
                // Each case raises EndEdit after OldValue is updated, so handlers can read the
                // committed value through oldValue. Example: NODD 4, text "1.5" becomes "1.5000".
                case 0:
                    isComplete = true;
                    Text = string.Format("{0:0}", Convert.ToSingle(Text));
                    OldValue = Convert.ToInt32(Text);
                    EndEdit(this);
                    break;
                case 1:
                    isComplete = true;
                    Text = string.Format("{0:0.0}", Convert.ToSingle(Text));
                    OldValue = Convert.ToSingle(Text);
                    EndEdit(this);
                    break;
                case 2:
                    isComplete = true;
                    Text = string.Format("{0:0.00}", Convert.ToSingle(Text));
                    OldValue = Convert.ToSingle(Text);
                    EndEdit(this);
                    break;
                case 3:
                    isComplete = true;
                    Text = string.Format("{0:0.000}", Convert.ToSingle(Text));
                    OldValue = Convert.ToSingle(Text);
                    EndEdit(this);
                    break;
                case 4:
                    isComplete = true;
                    Text = string.Format("{0:0.0000}", Convert.ToSingle(Text));
                    OldValue = Convert.ToSingle(Text);
                    EndEdit(this);
                    break;
            }
        }


        /// <summary>
        /// TextBoxにフォーカスが当たった(Tabでも良い)時に前の値を保存しておく
        /// </summary>
        protected override void OnGotFocus(EventArgs e) {
            try {
                // Falls back to Low rather than 0 when the text is not a number.
                OldValue = Convert.ToSingle(Text);
            } catch (FormatException) {
                OldValue = Low;
            }
            base.OnGotFocus(e);
        }
        /// <summary>
        /// Exposes the last committed value, or the value captured when focus arrived.
        /// </summary>
        public float oldValue {
            get {
                return OldValue;
            }
        }

        /// <summary>
        /// Applies one keypad key name to the text. Digits and a dot are appended only while the
        /// length is below MaxLength. A dot also needs non-empty text with no dot yet.
        /// </summary>
        private void RecieveText(string str) {
            switch (str) {
                case "0":
                case "1":
                case "2":
                case "3":
                case "4":
                case "5":
                case "6":
                case "7":
                case "8":
                case "9"://ボタンが押された時
                    if (Text.Length < this.MaxLength) {
                        this.isComplete = false;
                        Text += str;
                    }
                    break;
                case ".":
                    if (Text.Length < this.MaxLength) {
                        if (Text.IndexOf(".") >= 0 || Text.Length == 0) {
                            //すでに . が存在するorテキストが空だった
                            break;
                        } else {
                            this.isComplete = false;
                            Text += str;
                        }
                    }
                    break;
                // Prefixes a minus unless the text already starts with one, so "12" becomes "-12"
                // and "-12" is unchanged. No MaxLength check is made, and a second press never
                // removes the sign.
                case "-":
                    if (Text.Length > 0) {
                        if (Text[0] != '-') {
                            Text = "-" + Text;
                        }
                    } else {
                        Text = "-" + Text;
                    }
                    break;
                // Removes the last character and does nothing on an empty box.
                case "BS":
                    if (Text.Length > 0) {
                        this.isComplete = false;
                        Text = Text.Remove(Text.Length - 1, 1);
                    }
                    break;
                case "Enter":
                    // Commits before hiding. Clearing the shared flag afterwards lets another box
                    // open its keypad.
                    CheckText();
                    keyBoard.Hide();
                    isShown = false;
                    break;
                case "Clear":
                    // Sent by the keypad before the first key after each activation, so the typed
                    // keys replace the old text.
                    this.Clear();
                    break;
            }
        }
    }

    /// <summary>
    /// A borderless, topmost 215x215 keypad form. It turns button presses into key names and passes
    /// them through the SendText delegate. A WM_USER message closes or reopens it and reports the
    /// change through the DelIsShown delegate.
    /// </summary>
    public class TenKeyBoard : Form {

        [System.Runtime.InteropServices.DllImportAttribute("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, Boolean bRevert);

        [System.Runtime.InteropServices.DllImportAttribute("user32.dll")]
        private static extern int GetMenuItemCount(IntPtr hMenu);

        [System.Runtime.InteropServices.DllImportAttribute("user32.dll")]
        private static extern bool DrawMenuBar(IntPtr hWnd);

        [System.Runtime.InteropServices.DllImportAttribute("user32.dll")]
        private static extern bool RemoveMenu(IntPtr hMenu, uint uPosition, uint uFlags);

        /// <summary>
        /// 指定したクラス名やウィンドウ名をもつウィンドウのHandleを取得
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        public struct COPYDATASTRUCT {
            public int dwData;
            public int cbData;
            public string lpData;
        }
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern int SendMessage(int hWnd, int Msg, int wParam, ref COPYDATASTRUCT lParam);

        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);

        public const int WM_COPYDATA = 0x004A;
        public const int WM_USER = 0x0400 + 5;
        public const int WM_MOUSEMOVE = 0x0200;
        /// <summary>
        /// Mouse Left Button Down : 513(&H201)
        /// </summary>
        public const int WM_LBUTTONDOWN = 0x0201;
        const int WM_RBUTTONDOWN = WM_LBUTTONDOWN;

        private Lag lag;
        /// <summary>
        /// Index is the key role: 0 to 9 are digits, 10 is the dot, 11 is backspace, 12 is minus
        /// and 13 is enter. key_MouseUp and the Enable properties depend on these positions.
        /// </summary>
        private CButton[] key = new CButton[14];
        private delRecievText SendText;
        /// <summary>
        /// Counts presses since the last activation; only the zero test in key_MouseUp reads it.
        /// </summary>
        private int LengthCnt = 0;
        /// <summary>
        /// Must be set through RecieveDelegate before a WM_USER message arrives, because WndProc
        /// invokes it without a null test.
        /// </summary>
        private DelIsShown changeShown;

        public TenKeyBoard(Lag lag, delRecievText method1) {
            this.lag = lag;
            this.SendText = method1;
            this.Size = new System.Drawing.Size(215, 215);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.BackColor = Color.White;
            this.Text = "TenKeyBoard";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            // TopMost keeps the keypad above the window that holds the text box.
            this.TopMost = true; // フォームを最前面へ

            // Buttons are 50 pixels square on a 55-pixel pitch: 7 8 9 on the top row (y 0), then 4
            // 5 6, then 1 2 3 (y 110). Zero is double width at the bottom with the dot beside it.
            // The right column (x 165) holds backspace, minus and a double-height enter.
            for (int i = 0; i < key.Length; i++) {
                switch (i) {
                    case 0:
                        key[i] = new CButton(lag, new Size(105, 50), i.ToString());
                        key[i].Location = new Point(0, 165);
                        break;
                    case 1:
                        key[i] = new CButton(lag, new Size(50, 50), i.ToString());
                        key[i].Location = new Point(0, 110);
                        break;
                    case 2:
                        key[i] = new CButton(lag, new Size(50, 50), i.ToString());
                        key[i].Location = new Point(55, 110);
                        break;
                    case 3:
                        key[i] = new CButton(lag, new Size(50, 50), i.ToString());
                        key[i].Location = new Point(110, 110);
                        break;
                    case 4:
                        key[i] = new CButton(lag, new Size(50, 50), i.ToString());
                        key[i].Location = new Point(0, 55);
                        break;
                    case 5:
                        key[i] = new CButton(lag, new Size(50, 50), i.ToString());
                        key[i].Location = new Point(55, 55);
                        break;
                    case 6:
                        key[i] = new CButton(lag, new Size(50, 50), i.ToString());
                        key[i].Location = new Point(110, 55);
                        break;
                    case 7:
                        key[i] = new CButton(lag, new Size(50, 50), i.ToString());
                        key[i].Location = new Point(0, 0);
                        break;
                    case 8:
                        key[i] = new CButton(lag, new Size(50, 50), i.ToString());
                        key[i].Location = new Point(55, 0);
                        break;
                    case 9:
                        key[i] = new CButton(lag, new Size(50, 50), i.ToString());
                        key[i].Location = new Point(110, 0);
                        break;
                    case 10:
                        key[i] = new CButton(lag, new Size(50, 50), ".");
                        key[i].Location = new Point(110, 165);
                        break;
                    case 11:
                        key[i] = new CButton(lag, new Size(50, 50), "←");//-の上
                        key[i].Location = new Point(165, 0);
                        break;
                    case 12:
                        key[i] = new CButton(lag, new Size(50, 50), "-");//←の下
                        key[i].Location = new Point(165, 55);
                        break;
                    case 13:
                        key[i] = new CButton(lag, new Size(50, 105), "enter");
                        key[i].Location = new Point(165, 110);
                        break;
                }
                // All keys share one MouseUp handler, which works out the key from the sender.
                this.Controls.Add(key[i]); key[i].MouseUp += new MouseEventHandler(key_MouseUp);
            }
        }

        protected override void OnActivated(EventArgs e) {
            // Every activation resets the count, not only the first show. After the keypad regains
            // focus, the next press clears the text again.
            LengthCnt = 0;

            base.OnActivated(e);
        }

        /// <summary>
        /// Minus(-)ボタンを表示するか
        /// </summary>
        public bool EnableMinus {
            set {
                if (value) {
                    key[12].Show();
                } else {
                    key[12].Hide();
                }
            }
        }
        /// <summary>
        /// Dot(.)ボタンを表示するか
        /// </summary>
        public bool EnableDot {
            set {
                if (value) {
                    key[10].Show();
                } else {
                    key[10].Hide();
                }
            }
        }

        /// <summary>
        /// Finds the pressed button's index by a linear search; the index maps to a key name below.
        /// </summary>
        private void key_MouseUp(object sender, MouseEventArgs e) {
            //押されたボタンを指定(一番いい形じゃないのは分かるけどしゃーない)
            int n = 0;
            for (; n < key.Length; n++) {
                if (sender.Equals(key[n])) {
                    break;
                }
            }
            // Example: text "12.5", first press 3: "Clear" empties the box, then "3" gives "3". If
            // the first press is enter, the empty text makes CheckText restore the previous value.
            if (LengthCnt == 0) {
                //最初のキー操作のとき
                SendText("Clear");//最初に入力したキーのみを入れたいのでTextを削除しとく
            }
            LengthCnt++;

            switch (n) {
                case 0:
                    SendText("0");//親クラスに実行してもらう
                    break;
                case 1:
                    SendText("1");//親クラスに実行してもらう
                    break;
                case 2:
                    SendText("2");//親クラスに実行してもらう
                    break;
                case 3:
                    SendText("3");//親クラスに実行してもらう
                    break;
                case 4:
                    SendText("4");//親クラスに実行してもらう
                    break;
                case 5:
                    SendText("5");//親クラスに実行してもらう
                    break;
                case 6:
                    SendText("6");//親クラスに実行してもらう
                    break;
                case 7:
                    SendText("7");//親クラスに実行してもらう
                    break;
                case 8:
                    SendText("8");//親クラスに実行してもらう
                    break;
                case 9:
                    SendText("9");//親クラスに実行してもらう
                    break;
                case 10:
                    SendText(".");//親クラスに実行してもらう
                    break;
                case 11:
                    SendText("BS");//親クラスに実行してもらう
                    break;
                case 12:
                    SendText("-");
                    break;
                case 13:
                    SendText("Enter");//親クラスに実行してもらう
                    break;
            }

        }

        /// <summary>
        /// Replaced on every open by TextBoxWithKeyBoard.OnMouseDown.
        /// </summary>
        public void RecieveDelegate(DelIsShown method) {
            changeShown = method;
        }
        protected override void OnShown(EventArgs e) {
            base.OnShown(e);
        }
        /// <summary>
        /// WM_USER with wParam 0 clears the shared flag and closes the form, which disposes it, so
        /// the box builds a new keypad on its next open. wParam 1 sets the flag and activates and
        /// shows the form. Any other wParam is ignored, and every message still reaches
        /// base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m) {
            //デフォルトのウィンドウプロシージャ処理の前に上書き可能
            //m.Msg プロパティには，メッセージのメッセージ ID が含まれます。
            if (m.Msg == WM_USER) {
                if (m.WParam == IntPtr.Zero) {//Close
                    changeShown(false);
                    Close();
                } else if (m.WParam == (IntPtr)1) {//Open
                    changeShown(true);
                    Activate();
                    Show();
                }
            }

            base.WndProc(ref m);
        }
    }
}
