// The start: plays the engine's part. Loads the Loader scene, then reads one input line a frame:
// tap left|right, press <button>, back, wait <seconds>, ad finished|skipped|failed|none, screen.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

static class Program
{
    static void Main()
    {
        // LoadScene below looks the builder up in Engine.Scenes by name, so the names must be
        // registered first or the lookup throws.
        Scenes.Register();
        // Reset clears the objects, time and input, then reads prefs and the games service's state
        // from these files; the defaults apply when a variable is unset.
        Engine.Reset(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt",
            Environment.GetEnvironmentVariable("GAMES_SERVICE_FILE") ?? "games-service.txt");
        Social.declined = Environment.GetEnvironmentVariable("GAMES_SIGN_IN") == "declined";
        SceneManager.LoadScene("Loader");
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Splits at the first space only, so "press Buy Now" gives the word "press" and the
            // argument "Buy Now".
            var words = line.Trim().Split(' ', 2);
            string argument = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "tap" when argument == "left" || argument == "right": Engine.Tap(argument == "right"); break;
                case "press": Engine.Press(argument); break;
                case "back": Engine.Back(); break;
                // "wait 0.5" runs 30 frames itself, and continue skips the single frame below.
                case "wait" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                    Engine.Run(seconds);
                    continue;
                case "ad" when argument == "none": Advertisement.next = null; break;
                // Parsing ignores case, so "ad skipped" sets Skipped.
                case "ad" when Enum.TryParse<ShowResult>(argument, true, out var result): Advertisement.next = result; break;
                case "screen": Console.Write(Engine.Dump()); break;
                default:
                    // Unknown or malformed input only prints the help; no frame passes.
                    Console.WriteLine("inputs: tap left|right, press <button>, back, wait <seconds>, ad finished|skipped|failed|none, screen");
                    continue;
            }
            // Each accepted input gets one frame, in which a tap or press is read before the
            // engine clears it.
            Engine.Frame();
        }
    }
}
