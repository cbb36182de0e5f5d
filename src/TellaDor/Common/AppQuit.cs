using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.Common
{
    public static class AppQuit
    {
        // The folder that holds the application: the parent of its data folder.
        public static string AppRoot()
        {
            return Directory.GetParent(Application.dataPath).FullName;
        }

        // Starts the program at root/path with the argument, then quits on the next coroutine step.
        public static void CloseApp(ICoroutineService coroutineService, string root, string path, string argument)
        {
            coroutineService.StartCoroutine(typeof(AppQuit), StartAndQuit(root, path, argument));
        }

        private static IEnumerator<float> StartAndQuit(string root, string path, string argument)
        {
            Process.Start(new ProcessStartInfo(Path.Combine(root, path), argument ?? string.Empty));
            yield return CoroutineUtils.WaitForSeconds(0);
            Application.Quit();
        }
    }
}
