/*
 * Starts the application. It installs handlers for unhandled exceptions on the UI thread and on
 * other threads, then runs MainForm unless another process with the same name is already running,
 * in which case a warning is shown instead. Both handlers go through ShowErrorMessage, which shows
 * the message and stack trace and then passes them to WriteExceptionLog, which appends them to a
 * text file named after the current day.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Threading;

static class Program
{
    /// <summary>
    /// アプリケーションのメイン エントリ ポイントです。
    /// </summary>
    [STAThread]
    private static void Main()
    {
        /*--- 例外・エラー処理追加開始 ---*/
        // UI スレッドの例外のハンドラ
        Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);

        // UI スレッド以外の例外のハンドラ
        System.Threading.Thread.GetDomain().UnhandledException += new UnhandledExceptionEventHandler(Program_UnhandledException);
        /*--- 例外・エラー処理追加終了 ---*/

        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Lag lag = new Lag();
        // lag is created before the check because both the main form and the warning text need it.
        if (!PrevInstance())
        {
            Application.Run(new MainForm(lag));
        }
        else
        {
            MessageBoxTimeout.Show(lag.get_string(Lag.strList.ProgramRunning) + lag.get_string(Lag.strList.CanNotMultiple),
            lag.get_string(Lag.strList.Warning), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, 5000);
        }
    }

    /// <summary>
    /// 既に起動されているか確認する
    /// </summary>
    /// <returns>true:起動している/false:起動されていない</returns>
    public static bool PrevInstance()
    {
        // The count includes this process, so a value greater than one means another copy is
        // running.
        if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
            return true;
        else
            return false;
    }

    /*--- 例外・エラー処理追加開始 ---*/

    public static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
    {
        // UI スレッド上で発生した例外処理
        Lag lag = new Lag();
        // The handler name comes first, so the message tells which of the two handlers caught the
        // exception.
        string extraMessage = "Application_ThreadException";
        extraMessage += lag.get_string(Lag.strList.Exception);
        ShowErrorMessage(e.Exception, extraMessage);
    }

    public static void Program_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        // UI スレッド以外で発生した例外処理
        Exception ex = e.ExceptionObject as Exception; // エラーを起こした例外
        Lag lag = new Lag();
        string extraMessage = "Application_UnhandledException";
        extraMessage += lag.get_string(Lag.strList.Exception);
        ShowErrorMessage(ex, extraMessage);
    }

    /// <summary>
    /// エラーメッセージを作るメソッド
    /// </summary>
    /// <param name="ex"></param>
    public static void ShowErrorMessage(Exception ex, string extraMessage)
    {
        Lag lag = new Lag();
        MessageBox.Show((extraMessage + " \n" + "--------------------------------------" + "\n\n") +
        lag.get_string(Lag.strList.CotctsUs) + lag.get_string(Lag.strList.ErrConts) + ex.Message + ("\r\n") + lag.get_string(Lag.strList.StackTrc)
        + ex.StackTrace, lag.get_string(Lag.strList.Warning), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

        // The log gets the error text and stack trace but not the handler name shown in the
        // message box.
        Program.WriteExceptionLog(lag.get_string(Lag.strList.ErrConts) + ex.Message + "\r\n" + lag.get_string(Lag.strList.StackTrc) + ex.StackTrace);
    }

    /// <summary>
    /// エラーログを保存するメソッド
    /// </summary>
    /// <param name="ExceptionContents"></param>
    private static void WriteExceptionLog(string ExceptionContents)
    {
        Lag lag = new Lag();
        StreamWriter SW = null;
        // Uses the first ten characters of today's date string with slashes turned into
        // underscores, so all exceptions on the same day go into one file.
        string FName = PathName.ExceptionLog + DateTime.Today.ToString().Remove(10).Replace("/", "_") + ".txt";
        ExceptionContents = DateTime.Now.ToString() + ":" + "\r\n" + ExceptionContents + "\r\n";

        // IO and null-reference failures are swallowed, so a failed log write adds no second error
        // from inside an exception handler.
        try
        {
            // Each write leaves the file read-only, so it is set back to Normal before being
            // opened for append.
            if (File.Exists(FName))
            {
                /*Write*/
                File.SetAttributes(FName, FileAttributes.Normal);
                SW = new StreamWriter(new FileStream(FName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite), System.Text.Encoding.GetEncoding(lag.get_string(Lag.strList.Encode)));
                /*Write*/
            }
            else
            {
                /*Write*/
                SW = new StreamWriter(new FileStream(FName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite), System.Text.Encoding.GetEncoding(lag.get_string(Lag.strList.Encode)));
                /*Write*/
            }

            SW.Write(ExceptionContents);
            File.SetAttributes(FName, FileAttributes.ReadOnly);
            // On success the writer is closed here and again in finally; calling Close twice on a
            // StreamWriter has no further effect.
            SW.Close();
        }
        catch (IOException)
        {
        }
        catch (NullReferenceException)
        {
        }
        finally
        {
            // The file is closed also when a write or SetAttributes fails.
            if (SW != null)
            {
                SW.Close();
            }
        }
    }
    /*--- 例外・エラー処理追加終了 ---*/
}
