// The short host that plays Unity's part: it boots the device in the working folder and hands it
// the typed lines, from standard input or from the file named as the first argument.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        Player.Boot(Directory.GetCurrentDirectory());

        string line;
        while (Player.Running && (line = input.ReadLine()) != null)
        {
            Player.Run(line);
        }
        return 0;
    }
}
