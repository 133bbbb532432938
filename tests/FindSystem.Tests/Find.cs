using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using FindSystem;
using Xunit;

/// <summary>
/// Reaches the main form's private members, and makes forms whose settings come from a file
/// read by the program's own SettingXmlRead.
/// </summary>
internal static class Find
{
    private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    public static object Call(object target, string method, params object[] args)
    {
        return target.GetType().GetMethod(method, Any).Invoke(target, args);
    }

    public static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, Any).GetValue(target);
    }

    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, Any).SetValue(target, value);
    }

    /// <summary>
    /// Points the form's serial port at the LED sign stand-in, which tests/run.sh starts here.
    /// </summary>
    public static void OpenSign(frmFindsystem form)
    {
        Assert.True(File.Exists("ledsign"), "the LED sign stand-in runs");
        form.SelectedPortname = "ledsign";
        Call(form, "SerialOpen");
    }

    /// <summary>
    /// The bytes the LED sign stand-in receives while send runs.
    /// </summary>
    public static byte[] Sent(int count, Action send)
    {
        long before = File.Exists("ledsign.bin") ? new FileInfo("ledsign.bin").Length : 0;
        send();
        for (int i = 0; i < 100 && new FileInfo("ledsign.bin").Length < before + count; i++)
        {
            Thread.Sleep(20);
        }
        return File.ReadAllBytes("ledsign.bin").Skip((int)before).ToArray();
    }

    /// <summary>
    /// Runs action with every request sent to a closed port, as if the service had stopped.
    /// </summary>
    public static void WithoutService(Action action)
    {
        WithProxy("http://127.0.0.1:9", action);
    }

    /// <summary>
    /// Runs action with every request answered with reply, as if the service had sent it.
    /// </summary>
    public static void WithReply(string reply, Action action)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://*:8099/");
        listener.Start();
        new Thread(() =>
        {
            byte[] body = Encoding.UTF8.GetBytes(reply);
            try
            {
                while (true)
                {
                    HttpListenerResponse response = listener.GetContext().Response;
                    response.ContentLength64 = body.Length;
                    response.OutputStream.Write(body, 0, body.Length);
                    response.Close();
                }
            }
            catch (Exception)
            {
                // The listener was closed.
            }
        }) { IsBackground = true }.Start();
        try
        {
            WithProxy("http://127.0.0.1:8099", action);
        }
        finally
        {
            listener.Close();
        }
    }

    private static void WithProxy(string address, Action action)
    {
        IWebProxy proxy = WebRequest.DefaultWebProxy;
        try
        {
            WebRequest.DefaultWebProxy = new WebProxy(address);
            action();
        }
        finally
        {
            WebRequest.DefaultWebProxy = proxy;
        }
    }

    public static BusTracker Tracker(frmFindsystem form)
    {
        return Get<BusTracker>(form, "bt");
    }

    public static ClsBusstopAllInfo Row(frmFindsystem form, string list, int index)
    {
        return (ClsBusstopAllInfo)Get<ArrayList>(form, list)[index];
    }

    /// <summary>
    /// A main form (not shown, so no dialog opens) that has read a settings file with these values.
    /// </summary>
    public static frmFindsystem Form(int bus = 1940, int thinning = 0, string talk = "", int switchTime = 5, int getTime = 10)
    {
        var writer = new frmFindsystem();
        writer.InputBusNumber = bus;
        writer.InputNumberOfThinningOut = thinning;
        writer.InputSwitchTime = switchTime;
        writer.InputDetaGetTime = getTime;
        writer.strGuideTalkEnable = talk;
        string dir = Path.Combine(Path.GetTempPath(), "findsystem-tests") + "/";
        writer.SettingXmlWrite(dir, "setting.xml");
        var form = new frmFindsystem();
        Call(form, "SettingXmlRead", dir, "setting.xml");
        return form;
    }
}
