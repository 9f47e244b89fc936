/*
 * Formats a line of message, current time and elapsed milliseconds, followed by every data byte in
 * decimal with a slash after each.
 */
using System;
using System.Collections.Generic;

public static class CustomDebug {
    public static void Print(string message, long ElaspedTime, List<byte> data) {
        var tmp = message + "," + DateTime.Now.ToString() + "," + ElaspedTime.ToString() + ",";
        foreach (var item in data) {
            tmp = tmp + item.ToString() + "/";
        }
        ;
    }
}
