using System;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;
using Xunit;

// What the tests create in place of the scenes, which are not written: screen objects and their
// serialized fields, set as a scene sets them; and the start, run as the host runs it.
public static class SceneObjects
{
    public static GameObject child(GameObject parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        foreach (Type c in components) go.AddComponent(c);
        return go;
    }

    // A serialized field (or, given a Type, a static one), set as the scene sets it.
    public static void set(object target, string field, object value)
    {
        Type type = target as Type ?? target.GetType();
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(f.IsStatic ? null : target, value); return; }
        }
        throw new MissingFieldException(type.Name, field);
    }

    // Runs the start (host/) in a process of its own on the given saved data and server; returns
    // "exit N" and what it printed.
    public static string startHost(string data_path, string proxy)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + typeof(IntroSceneObjects).Assembly.Location + "\"")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        info.Environment["GAME_DATA_PATH"] = data_path;
        info.Environment["http_proxy"] = proxy;
        using (Process host = Process.Start(info))
        {
            host.ErrorDataReceived += (sender, e) => { };
            host.BeginErrorReadLine();
            string output = host.StandardOutput.ReadToEnd();
            Assert.True(host.WaitForExit(120000));
            return "exit " + host.ExitCode + "\n" + output;
        }
    }
}
