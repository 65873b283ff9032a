// The start, standing in for Android: it creates the activity marked MainLauncher, drives its
// lifecycle, pumps the main thread's loop, and shows the app on the text screen. Commands come one
// a line on standard input (see README.md).
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.OS;

namespace AndroidHost
{
    public static class Program
    {
        /// <summary>
        /// Starts the app on the calling thread, which becomes its main thread: creates the
        /// launcher activity and runs its OnCreate and OnResume.
        /// </summary>
        public static TextScreen Start()
        {
            Looper.MainLooper.Prepare();
            Looper.MainLooper.Error += ex => Stubs.Screen.Show("error", ex.ToString());
            var activityType = Assembly.Load("FlightsTracker.Droid").GetTypes()
                .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (Activity)Activator.CreateInstance(activityType);
            var screen = new TextScreen(activity);
            Looper.MainLooper.Post(() =>
            {
                activity.PerformCreate(new Bundle());
                activity.PerformResume();
            });
            screen.Settle();
            return screen;
        }

        public static int Main(string[] args)
        {
            var screen = Start();
            var activity = screen.Activity;
            Console.WriteLine(screen.Render());

            var commands = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    commands.Add(line);
                }
                commands.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (true)
            {
                string command;
                while (!commands.TryTake(out command, 50))
                {
                    if (commands.IsCompleted)
                    {
                        command = "quit";
                        break;
                    }
                    Looper.MainLooper.RunUntilIdle(TimeSpan.Zero, TimeSpan.FromMilliseconds(50));
                }
                command = command.Trim();
                if (command.Length == 0 || command.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + command);
                if (command == "quit")
                {
                    activity.PerformSaveInstanceState(new Bundle());
                    activity.PerformDestroy();
                    screen.Settle();
                    return 0;
                }
                Console.WriteLine(screen.Run(command));
            }
        }
    }
}
