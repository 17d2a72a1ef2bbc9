// Stand-in for the phone and its user, not a real device: starts the app, prints the screen, reads one command a line.
// The screens go to standard output; what the app itself prints goes to standard error.
using System;
using System.Linq;
using Headless;

var oScreen = Console.Out;
Console.SetOut(Console.Error);
var oPhone = new Phone();
oPhone.Start();
// What the phone showed while starting (the splash steps), up to the screen it waits on.
foreach (string sShown in oPhone.Started.Take(oPhone.Started.Count - 1))
    oScreen.WriteLine(sShown + Environment.NewLine);
while (!oPhone.Stopped)
{
    oScreen.WriteLine(oPhone.Screen());
    oScreen.Write("> ");
    oScreen.Flush();
    string sCommand = Console.ReadLine();
    if (sCommand == null)
        break;
    if (Console.IsInputRedirected)
        oScreen.WriteLine(sCommand);
    try
    {
        oPhone.Do(sCommand);
    }
    catch (Exception e)
    {
        oScreen.WriteLine("? " + e.Message);
    }
}
