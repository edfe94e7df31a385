using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using UnityEngine;

namespace PELDENOR
{
    /// <summary>
    /// Config loading, JSON and dictionary helpers, and the open-file dialog.
    /// </summary>
    public static class GlobalTools
    {
        /// <summary>
        /// Reads a file at that path, or else the Resources text asset of that path.
        /// </summary>
        public static T LoadConfig<T>(string path)
        {
            var text = File.Exists(path) ? File.ReadAllText(path) : Resources.Load<TextAsset>(path).text;
            return JsonDeserialize<T>(text);
        }

        public static T JsonDeserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static TValue TryGet<TKey, TValue>(Dictionary<TKey, TValue> dictionary, TKey key)
        {
            dictionary.TryGetValue(key, out var value);
            return value;
        }

        /// <summary>
        /// Shows the open-file dialog for a JSON file and gives the chosen path.
        /// </summary>
        public static string GetOpenJsonFilePath()
        {
            OpenFileName ofn = new OpenFileName();
            ofn.structSize = Marshal.SizeOf(ofn);
            ofn.filter = "Json文件(*.json)\0*.json";
            ofn.file = new string(new char[256]);
            ofn.maxFile = ofn.file.Length;
            ofn.fileTitle = new string(new char[64]);
            ofn.maxFileTitle = ofn.fileTitle.Length;
            ofn.initialDir = Application.streamingAssetsPath.Replace('/', '\\');
            ofn.title = "窗口标题";
            ofn.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000008;
            return LocalDialog.GetOpenFileName(ofn) ? ofn.file : null;
        }
    }
}
