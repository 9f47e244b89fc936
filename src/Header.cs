/*
 * Builds the localized header strings and the output file name that DataStrage uses, once, from a
 * Lag and a time.
 */
using System;

public struct Header {
    private Lag lag;

    // 機種名を格納する
    public string ModelName;

    public string date;

    // 表題//
    public string itemNonMV;
    public string itemWithMV;
    public string itemPeripheral;

    // すでにファイルの書込み中でしたら、その１分が無駄にはなります。
    // すでに存在していたら追記する作りにしておこう。
    public string FileName;

    public Header(Lag lag, DateTime dt) {
        this.lag = lag;
        ModelName = lag.get_string(Lag.strList.ModelName);
        itemNonMV = lag.get_string(Lag.strList.itemNonMV);
        itemWithMV = lag.get_string(Lag.strList.itemWithMV);
        itemPeripheral = (lag.get_string(Lag.strList.itemPeripheral));
        date = lag.get_string(Lag.strList.Date) + dt.ToLongDateString() + "\r\n";

        // The name is the HistoricalData path followed by each date and time part, unpadded, each
        // followed by its localized unit text. For example, 9:05:03 gives hour, minute and second
        // parts of 9, 5 and 3.
        FileName = (PathName.HistoricalData + dt.Year.ToString() + lag.get_string(Lag.strList.Year) + dt.Month.ToString() + lag.get_string(Lag.strList.Month) + dt.Day.ToString() + lag.get_string(Lag.strList.Day) + dt.Hour.ToString() + lag.get_string(Lag.strList.Hour) + dt.Minute.ToString() + lag.get_string(Lag.strList.Min) + dt.Second.ToString() + lag.get_string(Lag.strList.Sec));
    }
}
