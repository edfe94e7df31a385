/*
 * Draws an Open button with immediate-mode GUI. Clicking it fills an OpenFileName record and shows
 * the native open-file dialog, logging the chosen path and name when the user confirms.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class DialogTest : MonoBehaviour
{
    private void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 100, 50), "Open"))
        {
            OpenFileName ofn = new OpenFileName();
            ofn.structSize = Marshal.SizeOf(ofn);
            ofn.filter = "Json文件(*.json)\0*.json";
            // Preallocated buffers give the native dialog room to write the path and title; the
            // max fields report their capacity.
            ofn.file = new string(new char[256]);
            ofn.maxFile = ofn.file.Length;
            ofn.fileTitle = new string(new char[64]);
            ofn.maxFileTitle = ofn.fileTitle.Length;
            ofn.initialDir = Application.streamingAssetsPath.Replace('/', '\\');//默认路径
            ofn.title = "窗口标题";
            ofn.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000008;
            if (LocalDialog.GetOpenFileName(ofn))
            {
                Debug.Log(ofn.file);
                Debug.Log(ofn.fileTitle);
            }
        }

    }
}
