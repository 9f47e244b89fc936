/*
 * Lists the files under the history folder as checkable Record rows and either copies the checked
 * ones to a removable drive or sends them to the recycle bin, depending on the mode passed in. The
 * constructor builds five buttons, fills the scrolling panel through EnumRecord, then looks for a
 * removable drive letter and updates the size labels. Each checkbox change calls
 * CheckMemoryCapacity, which totals the checked file sizes and, in export mode, turns the execute
 * button off when they exceed the drive's free space. lstRecord and the panel hold the same Record
 * objects in date order, so DeleteRecords and EnumRecord run as a pair to rebuild both.
 */
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EPMon;


public class DeleteAndExportForm : Form
{
    //EventHandler
    public event EndEventHandler End;
    /// <summary>
    /// Signature of End, which the fifth button raises just before Close; the form that opened this
    /// one subscribes so it can close as well.
    /// </summary>
    public delegate void EndEventHandler();

    //--Resource--
    private  Lag lag;    
    /// <summary>
    /// Set once in the constructor; Export adds the size labels, drive tracking and copy action,
    /// while Delete uses the recycle-bin action.
    /// </summary>
    private enumFunctionSelect enumSelect;
    /// <summary>
    /// The index matters: 0 selects all, 1 clears all, 2 toggles the sort, 3 executes and 4 ends;
    /// the click and tooltip handlers map the sender back to this index.
    /// </summary>
    private Button[] btnFunction = new Button[5] { null, null, null, null, null };
    /// <summary>
    /// Only changes where rows are placed in EnumRecord; rows are always created in ascending date
    /// order.
    /// </summary>
    private Sort order;
    private Panel pn = new Panel();
    private Label lblEmptyCapacity = new Label();
    private Label lblTotalExport = new Label();
    /// <summary>
    /// Holds the same Record objects as pn.Controls, in the same order; the sort toggle relies on
    /// that to restore checks by position.
    /// </summary>
    private List<Record> lstRecord = new List<Record>();
    private ToolTip tp;
    private ProgressBar pb = new ProgressBar();

    //Resource
    private string DriveName = "";

    /// <summary>
    /// The last three calls must stay in this order, because the records must exist and the drive
    /// letter must be found before CheckMemoryCapacity totals the selection and compares it with
    /// the free space.
    /// </summary>
    public DeleteAndExportForm(Lag lag, enumFunctionSelect select)
	{
        this.lag = lag;
        // Japanese captions fit narrower buttons: 70-pixel buttons in a 400-wide form, otherwise
        // 80 in 480. With a step of width plus 5 from x = 25, the Japanese row ends at 395 and the
        // other at 445.
        int BtnWidth = lag.get_language() == Lag.langList.Japanese ? 70 : 80;
        int width = lag.get_language() == Lag.langList.Japanese ? 400 : 480;

        enumSelect = select;

        //size
        Size = new Size(width , 700);     
        FormBorderStyle = FormBorderStyle.None;//サイズ変更不可にする
        StartPosition = FormStartPosition.CenterScreen;

        //progressbar
        pb.Size = new Size(400, 30);
        // The bar sits 30 pixels above the form's bottom edge and the buttons 80 above it, so the
        // bar lies under the button row.
        pb.Location = new Point(0, this.Bottom - 30);
        pb.ForeColor = Color.Yellow;
        pb.BackColor = SystemColors.Control;
        pb.Style = ProgressBarStyle.Blocks;
        this.Controls.Add(pb);

        //functions
        string fontname = lag.get_string(Lag.strList.Font);
        for (int i = 0; i < btnFunction.Length; i++)
        {
            btnFunction[i] = new Button();
            btnFunction[i].Size = new Size(BtnWidth, 30);
            btnFunction[i].Font = new Font(fontname, 9, FontStyle.Bold);
            btnFunction[i].Location = new Point(i * (btnFunction[i].Width + 5) + 25, this.Bottom - 80);
            // Both handlers are shared by all five buttons and find which one fired by searching
            // btnFunction.
            btnFunction[i].Click += new EventHandler(btnFunction_Click);
            btnFunction[i].MouseEnter += new EventHandler(btnFunction_MouseEnter);
            this.Controls.Add(btnFunction[i]);
        }
        btnFunction[0].Text = lag.get_string(Lag.strList.SlectAll);
        btnFunction[1].Text = lag.get_string(Lag.strList.CanAll);
        btnFunction[2].Text = lag.get_string(Lag.strList.Sort);
        btnFunction[3].Text = lag.get_string(Lag.strList.Exe);
        btnFunction[4].Text = lag.get_string(Lag.strList.End);

        if (enumSelect == enumFunctionSelect.Export)
        {
            //外部メモリが接続されてなかったらエクスポートボタンを無効化する
            if (IsUSBmemory()) { btnFunction[3].Enabled = true; }
            else { btnFunction[3].Enabled = false; }
        }
        else
        {
            // Deleting needs no drive, so execute starts enabled.
            btnFunction[3].Enabled = true;
        }

        //records
        pn.Size = new Size(395, 500);
        pn.Location = new Point(2, 30);
        pn.BorderStyle = BorderStyle.Fixed3D;
        // Rows are stacked at fixed 30-pixel steps, so scrolling is the only way to reach rows
        // beyond the 500-pixel panel.
        pn.AutoScroll = true;
        this.Controls.Add(pn);

        // The size labels are added to the form only in export mode, though CheckMemoryCapacity
        // still sets their text in delete mode.
        if(enumSelect == enumFunctionSelect.Export)
        {  
            //availableVolume
            lblEmptyCapacity.Size = new Size(this.Width - 5, 30);
            lblTotalExport.Size = new Size(this.Width - 5, 30);
            lblEmptyCapacity.Location = new Point(2, 540);
            lblTotalExport.Location = new Point(2, 570);
            lblEmptyCapacity.Font = new Font(fontname, 9, FontStyle.Bold);
            lblTotalExport.Font = new Font(fontname, 9, FontStyle.Bold);
            this.Controls.Add(lblEmptyCapacity);
            this.Controls.Add(lblTotalExport);
        }
        
        //make records
        EnumRecord();           
    
        //USBメモリチェック
        SearchRemovableDisk();
        //空容量チェック
        CheckMemoryCapacity();
    }
    /// <summary>
    /// Draws the mode's heading in the 30-pixel strip above the record panel.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        string fontname = lag.get_string(Lag.strList.Font);
        using (Font font = new Font(fontname, 9, FontStyle.Bold))
        using (SolidBrush brush = new SolidBrush(Color.Black))
        {
            if (enumSelect == enumFunctionSelect.Delete)
            {
                e.Graphics.DrawString(lag.get_string(Lag.strList.SlectDelFile), font, brush, new PointF(10, 2));
            }
            else
            {
                e.Graphics.DrawString(lag.get_string(Lag.strList.SlectExpFile), font, brush, new PointF(10, 2));
            }
        }
        base.OnPaint(e);        
    }

    /// <summary>
    /// Sets the shared BulletinBoard flag while this form is active; OnClosing clears it again.
    /// </summary>
    protected override void OnActivated(EventArgs e)
    {
        BulletinBoard.isFormActivate = true;
        base.OnActivated(e);
    }
    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
        BulletinBoard.isFormActivate = false;
        base.OnClosing(e);
    }

    /// <summary>
    /// If the sender is not in the array, the loop ends with index 5 and the default case returns.
    /// </summary>
    void btnFunction_Click(object sender, EventArgs e)
    {
        int index;
        for (index = 0; index < btnFunction.Length; index++)
        {
            if (sender.Equals(btnFunction[index])) { break; }
        }

        switch (index)
        {
            case 0:    //すべて選択
                // The panel only ever holds Record rows, so the cast holds; setting Checked fires
                // each row's change event and recalculates the totals once per row.
                foreach (Control rd in pn.Controls)
                {
                    ((Record)rd).Checked = true;
                }
                foreach (Record rd in lstRecord)
                {
                    rd.Checked = true;
                }
                break;
            case 1:   //選択をすべて解除
                foreach (Control rd in pn.Controls)
                {
                    ((Record)rd).Checked = false;
                }
                foreach (Record rd in lstRecord)
                {
                    rd.Checked = false;
                }
                break;
            case 2:   //並び替え
                // The toggle disposes and recreates every row, so the check states are saved
                // first.
                List<bool> checks = new List<bool>();
                foreach (Record rd in lstRecord)
                {
                    checks.Add(rd.Checked);
                }
                DeleteRecords();

                if (order == Sort.OldFirst) { order = Sort.NewFirst; }
                else { order = Sort.OldFirst; }
                EnumRecord();

                // Rebuilt rows come back in the same ascending date order and are only placed
                // differently, so checks[i] belongs to the same file as before.
                int i = 0;
                foreach (Control rd in pn.Controls)
                {
                    ((Record)rd).Checked = checks[i];
                    i++;
                }
                break;
            case 3:   //実行
                if (enumSelect == enumFunctionSelect.Export)
                {
                    Export();
                }
                else
                {
                    Delete();
                }
                break;
            case 4:    //終了
                End();
                Close();
                break;
            default: return;
        }
    }
    void btnFunction_MouseEnter(object sender, EventArgs e)
    {
        // One ToolTip is created on the first hover and reused; each hover sets the text for the
        // hovered button.
        if (tp == null) { tp = new ToolTip(); }
        int i;
        for (i = 0; i < btnFunction.Length; i++)
        {
            if (sender.Equals(btnFunction[i])) { break; }
        }

        // NonStr remains only when the sender is not in the array.
        Lag.strList crslt = Lag.strList.NonStr;
        switch (i)
        {
            case 0: //すべて選択
                crslt = Lag.strList.ChkAllFile; 
                break;
            case 1: //選択をすべて解除
                crslt = Lag.strList.UnChkAllFile;
                break;
            case 2: //並び替え
                crslt = Lag.strList.TglDate;
                break;
            case 3: //実行
                if (enumSelect == enumFunctionSelect.Delete) { crslt = Lag.strList.ExeDel; }//削除
                else { crslt = Lag.strList.ExeExp; }//エクスポート
                break;
            case 4: //終了
                crslt = Lag.strList.EndProgram; 
                break;
        }
        tp.SetToolTip((Control)sender, lag.get_string(crslt));
    }

    /// <summary>
    /// Appends rows to both lstRecord and the panel, so callers clear them with DeleteRecords
    /// first. Example with three files and rows 30 high: OldFirst places them at y 0, 30 and 60,
    /// oldest first; NewFirst puts the oldest at 60 and the newest at 0.
    /// </summary>
    void EnumRecord()
    {
        //records
        string[] files = Directory.GetFiles(PathName.HistoricalData, "*", System.IO.SearchOption.AllDirectories);
        files = DateSort(files);
        for (int i = 0; i < files.Length; i++)
        {
            FileInfo finfo = new FileInfo(files[i]);
            Record rd = new Record(lag, finfo);
            if (order == Sort.NewFirst)
            {
                rd.Location = new Point(0, (files.Length - i - 1) * rd.Height);
            }
            else
            {
                rd.Location = new Point(0, i * rd.Height);
            }
            // Every row reports its checkbox changes here, which recalculates the totals.
            rd.Changhe += new Record.CheckChangeEventHandler(rd_Changhe);
            lstRecord.Add(rd);
            pn.Controls.Add(rd);
        }
    }
    /// <summary>
    /// Returns file paths ordered by the date parsed from their names, oldest first, because
    /// SortedList keeps its keys ascending.
    /// </summary>
    string[] DateSort(string[] files)
    {
        SortedList<DateTime, string> lst = new SortedList<DateTime, string>();
        foreach (string file in files)
        {            
            // Only the history folder's prefix is stripped, so the remaining path must reduce to
            // six underscore-separated numbers, e.g. "2023年4月5日6時7分8秒.csv" becomes
            // "2023_4_5_6_7_8". Any other name makes Convert.ToInt32 throw.
            string s = file.Replace(PathName.HistoricalData, "");
            s = s.Replace(".csv", "");
            s = s.Replace("年","_");
            s = s.Replace("月","_");
            s = s.Replace("日","_");
            s = s.Replace("時","_");
            s = s.Replace("分","_");
            s = s.Replace("秒","");
            char[] delimiterChars = { '_' };
            int i = 0;
            int year = 0;
            int month = 0;
            int day = 0;
            int hour = 0;
            int minute = 0;
            int second = 0;
            // Each group of six numbers becomes one DateTime key; a name with fewer than six
            // numbers adds no entry and drops out of the list.
            foreach (string x in s.Split(delimiterChars))
            {
                switch(i)
                {
                    case 0: year = Convert.ToInt32(x);break;
                    case 1: month = Convert.ToInt32(x); break;
                    case 2: day = Convert.ToInt32(x); break;
                    case 3: hour = Convert.ToInt32(x); break;
                    case 4: minute = Convert.ToInt32(x); break;
                    case 5: second = Convert.ToInt32(x); break;
                }
                i++;
                if(i > 5)
                {
                    i = 0;
                    lst.Add(new DateTime(year, month, day, hour, minute, second), file);
                }
            }            
        }
        // Copies the paths out in key order.
        string[] rslt = new string[lst.Count];
        int n = 0;
        foreach (string s in lst.Values)
        {
            rslt[n] = s;
            n++;
        }
        return rslt;
    }

    void rd_Changhe()
    {
        CheckMemoryCapacity();
    }
    /// <summary>
    /// WM_DEVICECHANGE arrives when drives are attached or removed. Only the export view reacts: it
    /// rescans for a removable drive, then updates the execute button and the free-space label.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
        const int WM_DEVICECHANGE = 0x0219;
        if (m.Msg == WM_DEVICECHANGE && enumSelect == enumFunctionSelect.Export)
        {
            SearchRemovableDisk();
            if (IsUSBmemory()) 
            {
                //エクスポートビューにおいて外部メモリが検知されたときにボタンをアクティブにする
                btnFunction[3].Enabled = true;
                CheckMemoryCapacity();
            }
            else 
            {
                btnFunction[3].Enabled = false;
                lblEmptyCapacity.Text = "";
            }
        }
        base.WndProc(ref m);
    }

    /// <summary>
    /// Reports whether the last drive letter found is among the mounted logical drives, so a stick
    /// removed after the scan reads as absent.
    /// </summary>
    bool IsUSBmemory()
    {
        //DriveInfo.Nameは"C:\\" "D:\\"の形になっている            
        foreach (string s in Directory.GetLogicalDrives())
        {
            if (s == DriveName + ":\\")
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Walks backwards because Dispose removes each control from pn.Controls, which would shift the
    /// later indexes in a forward loop.
    /// </summary>
    private void DeleteRecords()
    {
        for (int i = pn.Controls.Count - 1; i >= 0; i--)
        {
            pn.Controls[i].Dispose();
        }
        lstRecord.Clear();
    }

    /// <summary>
    /// With several removable drives, the last one enumerated wins; when none is found, DriveName
    /// keeps its previous value.
    /// </summary>
    private void SearchRemovableDisk()
    {
        foreach (DriveInfo drive in System.IO.DriveInfo.GetDrives())
        {
            if (drive.DriveType == DriveType.Removable)
            {
                DriveName = Convert.ToString(drive.Name[0]);
            }
        }
    }

    /// <summary>
    /// Runs at construction, on every checkbox change and when a drive arrives. Units are decimal:
    /// 1,500,000 bytes shows as 1.50[MB], and exactly 1,000,000 falls to the last branch as
    /// 1000.00[KB].
    /// </summary>
    private void CheckMemoryCapacity()
    {
        //外部メモリとの空き容量の比較
        long freeSpace = 0;
        // freeSpace stays 0 when no stick is present or the drive is not ready; in that case any
        // nonzero selection counts as too large below.
        if (IsUSBmemory())
        {
            DriveInfo di = new DriveInfo(DriveName);
            if (di.IsReady)
            {
                freeSpace = di.AvailableFreeSpace;
                string freeSpaceText = "";
                if (freeSpace >= 1000000000) { freeSpaceText = String.Format("{0:0.00}", freeSpace / 1000000000f) + "[GB]"; }//GByte
                else if (1000000000 > freeSpace && freeSpace > 1000000) { freeSpaceText = String.Format("{0:0.00}", freeSpace / 1000000f) + "[MB]"; }//MByte
                else { freeSpaceText = String.Format("{0:0.00}", freeSpace / 1000f) + "[KB]"; }//KByte以下は切り捨て
                lblEmptyCapacity.Text = lag.get_string(Lag.strList.USBVolmEmpty) + freeSpaceText;
            }
        }

        //選択された復旧データの容量
        long fileSZ = 0;
        string str = "";
        // Only checked rows count; an empty selection gives 0, shown as 0.00[KB].
        foreach (Record rd in lstRecord)
        {
            if (rd.Checked)
            {
                fileSZ += rd.Info.Length;
            }
        }        
        if (fileSZ >= 1000000000) { str = String.Format("{0:0.00}", fileSZ / 1000000000f) + "[GB]";	}//GByte
        else if (1000000000 > fileSZ && fileSZ > 1000000) { str = String.Format("{0:0.00}", fileSZ / 1000000f) + "[MB]"; }  //MByte
        else{ str = String.Format("{0:0.00}", fileSZ / 1000f) + "[KB]"; }//KByte以下は切り捨て
        lblTotalExport.Text = lag.get_string(Lag.strList.AmpuntVolumeExp) + str;

        //外部メモリと容量比較
        if (IsUSBmemory() && enumSelect == enumFunctionSelect.Export)
        {
            if (fileSZ > freeSpace)
            {
                // This runs on every checkbox change (select-all changes them all), so the box is
                // shown only when the selection first exceeds the free space and the button goes
                // off.
                if (btnFunction[3].Enabled)
                {
                    MessageBox.Show(lag.get_string(Lag.strList.ShortUSBVolm));
                }
                btnFunction[3].Enabled = false;
            }
            else
            { btnFunction[3].Enabled = true; }
        }
    }

    /// <summary>
    /// Copies each checked file to the root of the removable drive under its own name.
    /// </summary>
    private void Export()
    {
        int index = 0;
        int copyCount = 0;
        foreach (Record rd in lstRecord)
        {
            if (rd.Checked)
            {
                // AllDialogs lets the shell prompt on overwrite; a cancel skips that file, and it is
                // not counted in copyCount.
                try
                {
                    FileSystem.CopyFile(rd.Info.FullName, DriveName + ":\\" + rd.Info.Name, UIOption.AllDialogs, UICancelOption.ThrowException);
                    copyCount++;
                }
                catch (OperationCanceledException)
                {
                }
                // Progress counts the position among all rows, not only checked ones: with 4 rows,
                // a checked row at index 3 sets 75. The bar is set to 100 after the loop.
                pb.Value = Convert.ToInt32(index * 100f / lstRecord.Count);
            }
            index++;
        }
        pb.Value = 100;
        MessageBoxTimeout.Show(copyCount.ToString() + lag.get_string(Lag.strList.FinishExp), lag.get_string(Lag.strList.Notice), MessageBoxButtons.OK, MessageBoxIcon.Warning, 5000);
    }
    /// <summary>
    /// Sends the checked files to the recycle bin, then rebuilds the list so removed files
    /// disappear and the new rows start unchecked.
    /// </summary>
    private void Delete()
    {
        int index = 0;
        int deleteCount = 0;
        foreach (Record rd in lstRecord)
        {
            if (rd.Checked)
            {
                FileSystem.DeleteFile(rd.Info.FullName, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
                pb.Value = Convert.ToInt32(index * 100f / lstRecord.Count);
                deleteCount++;
            }
            index++;
        }

        // The old rows must be cleared before EnumRecord, or every remaining file would be listed
        // twice.
        DeleteRecords();
        EnumRecord();
        pb.Value = 100;

        MessageBoxTimeout.Show(deleteCount.ToString() + lag.get_string(Lag.strList.EndDel), lag.get_string(Lag.strList.Notice), MessageBoxButtons.OK, MessageBoxIcon.Warning, 5000);
    }
}
