// Stand-in for the device's screen outside the app's pages: what the dialog, toast, mail, share,
// ad, billing, GPS, alarm and sound stand-ins were asked to show. The host prints it, and the user
// answers an open dialog there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Stubs
{
    public class Dialog
    {
        public string Text;
        public string[] Choices;
        public TaskCompletionSource<string> Answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    public static class Screen
    {
        static readonly object Gate = new object();
        static readonly List<string> NoticeList = new List<string>();
        static readonly List<Dialog> DialogList = new List<Dialog>();

        /// <summary>The app's data folder, where the stores that last between runs keep their files.</summary>
        public static string DataFile(string name)
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        /// <summary>Shows a line that needs no answer (toast, mail, sound...), until the next print.</summary>
        public static void Show(string kind, string text)
        {
            lock (Gate)
            {
                NoticeList.Add($"[{kind}] {text}");
            }
        }

        /// <summary>Opens a dialog; the task ends with the choice the user answers.</summary>
        public static Task<string> Ask(string kind, string text, params string[] choices)
        {
            var dialog = new Dialog { Text = $"[{kind}] {text}", Choices = choices };
            lock (Gate)
            {
                DialogList.Add(dialog);
            }
            return dialog.Answer.Task;
        }

        /// <summary>Takes the notices shown since the last call.</summary>
        public static List<string> TakeNotices()
        {
            lock (Gate)
            {
                var notices = NoticeList.ToList();
                NoticeList.Clear();
                return notices;
            }
        }

        public static Dialog OpenDialog
        {
            get
            {
                lock (Gate)
                {
                    return DialogList.FirstOrDefault();
                }
            }
        }

        /// <summary>Answers the open dialog with one of its choices (its text or how it starts, any case); false if none fits.</summary>
        public static bool Answer(string choice)
        {
            Dialog dialog;
            string picked;
            lock (Gate)
            {
                dialog = DialogList.FirstOrDefault();
                picked = dialog?.Choices.FirstOrDefault(c => string.Equals(c, choice, StringComparison.OrdinalIgnoreCase))
                    ?? dialog?.Choices.FirstOrDefault(c => c.StartsWith(choice, StringComparison.OrdinalIgnoreCase));
                if (picked == null)
                {
                    return false;
                }
                DialogList.Remove(dialog);
            }
            dialog.Answer.SetResult(picked);
            return true;
        }
    }
}
