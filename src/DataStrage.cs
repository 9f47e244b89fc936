/*
 * Collects samples on a thread-pool timer and writes them to a text file in batches. Start arms
 * the timer to call AsyncStarage every 300 ms, and each call takes one sample from the
 * StrageMethod delegate and keeps it if it is marked on time. Every 12th kept sample triggers
 * SaveData, which appends the batch to the file named by the Header made at construction and then
 * empties the batch. SaveData writes the header lines first when the file does not exist yet. Stop
 * disarms the timer and saves any remainder.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EPMon;

// Strage method should returns struct strData followings.
// MV value and relating indicator are optional.
public class DataStrage {
    private System.Threading.Timer ScanTimer;
    private Header hd;
    private StrageMethod Collect;
    private System.Threading.TimerCallback timerDelegate;
    private enumComState state;
    private int cnt;
    private DateTime FormerTime;

    // 分間データの格納庫
    // このたまり具合を見て書込み契機にする。
    private List<strData> lstData1min = new List<strData>();
    private int intervalMsec = 300;
    private int saveCnt;
    private Lag lag = new Lag();

    public DataStrage(Lag lag, StrageMethod method) {
        this.lag = lag;
        Collect = method;
        hd = new Header(lag, DateTime.Now);
        timerDelegate = new System.Threading.TimerCallback(AsyncStarage);
        // The timer is created stopped; Start arms it.
        ScanTimer = new System.Threading.Timer(timerDelegate, null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
    }

    public void Start() {
        ScanTimer.Change(dueTime: intervalMsec, period: intervalMsec);
        state = enumComState.Run;
    }

    public enumComState State {
        get {
            return state;
        }
    }

    public void Stop() {
        try {
            ScanTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            state = enumComState.Stop;
            // まだ記録の可能身体 And まだ出力してない。
            lock (lstData1min) {
                // cnt returns to 0 exactly when a batch is saved, so a non-zero count means rows
                // are still waiting. The final save passes true so the run ends with a blank line.
                if (cnt != 0 && lstData1min.Count > 0) {
                    SaveData(true);
                }
            }
        }
        catch {
            // Any exception in this method, including one from the timer call, lands here and is
            // reported as a file write error.
            MessageBox.Show(lag.get_string(Lag.strList.File_W_err));
            }
    }

    public void AsyncStarage(object o) {
        // Samples whose OnTime is false are dropped; only on-time samples are counted and stored.
        // The list and the count are shared with Stop on another thread, so they change and are
        // saved under the list's lock.
        strData Regist = Collect();
        if (Regist.OnTime) {
            lock (lstData1min) {
                lstData1min.Add(Regist);
                FormerTime = Regist.Jikoku;
                cnt += 1;
                // With every 300 ms tick on time, this saves about every 3.6 s; late samples
                // stretch the gap.
                if (cnt >= 12) {
                    cnt = 0;
                    SaveData(false);
                }
            }
        }
    }

    /// <summary>
    /// Both callers here hold the list's lock. The file name is fixed when the Header is built, so
    /// every batch of one DataStrage goes to the same file. Each row gives time, SV, PV, OpState
    /// and AlState, plus MV, RefState and ValveState when ShowMV is on at the time of the save.
    /// </summary>
    public void SaveData(bool PutOnReturn) {
        saveCnt++;
        string strAry = "";
        if (!System.IO.File.Exists(hd.FileName)) {
            // 日時、
            strAry += hd.ModelName + BulletinBoard.ModelName + "\r\n";
            strAry += hd.date;
            if (BulletinBoard.ShowMV)
            {
                strAry += hd.itemWithMV;
            }
            else
            {
                strAry += hd.itemNonMV;
            }
        }
        foreach (strData STD in lstData1min) {
            strAry += STD.Jikoku.ToString() + ",";
            strAry += STD.SV.ToString() + ",";
            strAry += STD.PV.ToString() + ",";
            strAry += STD.OpState.ToString() + ",";
            if (BulletinBoard.ShowMV)
            {
                strAry += STD.AlState.ToString() + ",";
                strAry += STD.MV.ToString() + ",";
                strAry += STD.RefState.ToString() + ",";
                strAry += STD.ValveState.ToString() + "\r\n";
            }
            else
            {
                strAry += STD.AlState.ToString() + "\r\n";
            }
        }
        if (PutOnReturn) {
            strAry += "\r\n";
        }
        System.IO.StreamWriter fs = null;
        try {
            if (System.IO.File.Exists(hd.FileName)) {
                // ファイルがすでに存在する場合、末尾に追加する。
                // 例外をキャッチした場合でも、finallyで片付けるし。
                fs = new System.IO.StreamWriter(new System.IO.FileStream(hd.FileName, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite), System.Text.Encoding.GetEncoding(lag.get_string(Lag.strList.Encode)));
            }
            else {
                fs = new System.IO.StreamWriter(new System.IO.FileStream(hd.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite), System.Text.Encoding.GetEncoding(lag.get_string(Lag.strList.Encode)));
            }
            fs.Write(strAry);
        }
        catch (System.IO.IOException) {
            // IO Exceptionの場合、対応するメッセージでも出力してやる。
            MessageBox.Show(lag.get_string(Lag.strList.File_W_err));
        }
        finally {
            if (fs != null) {
                fs.Close();
            }
        }
        // The batch is cleared whether or not the write succeeded.
        lstData1min.Clear();
    }
}
