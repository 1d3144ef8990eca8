/*
 * Runs Program.Main end to end on a scripted standard input and checks the console log it writes.
 */
using System;
using System.IO;
using NUnit.Framework;
using UnityEngine;

public class StartTests : GameTest
{
    // The README's example: from the menu into Level1, onto the first pickups, and a shot.
    [Test]
    public void TheStartPlaysAnInputScriptFromTheMenuIntoTheLevel()
    {
        TextWriter console = Console.Out;
        Console.SetOut(log);
        // Each script line is a time in seconds, a command and its arguments.
        Console.SetIn(new StringReader("0.2 click Campaign\n0.4 click Level1\n0.6 click Play\n1.0 axis Vertical 1\n2.6 axis Vertical 0\n2.8 key Mouse0 down\n2.9 key Mouse0 up\n3.0 show Player\n"));
        try
        {
            Program.Main(new string[0]);
        }
        finally
        {
            // Restored in finally so a throwing Main still gives the console back.
            Console.SetOut(console);
        }
        Assert.That(log.ToString(), Does.Contain("scene Level1 loaded").And.Contain("Shotgun gets animation Shoot").And.Contain("count=2 currentWeaponIndex=1"));
    }
}
