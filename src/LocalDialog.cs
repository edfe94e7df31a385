/*
 * Wraps the Win32 common-dialog functions for opening and saving files, both of which fill the
 * same OpenFileName record. Each returns true when the user confirms a file and false on cancel or
 * error.
 */
using System.Runtime.InteropServices;

public class LocalDialog : UnityEngine.MonoBehaviour
{
    //链接指定系统函数       打开文件对话框 
    [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    public static extern bool GetOpenFileName([In, Out] OpenFileName ofn);


    //链接指定系统函数        另存为对话框 
    [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    public static extern bool GetSaveFileName([In, Out] OpenFileName ofn);

    public static bool GetOFN([In, Out] OpenFileName ofn)
    {
        return GetOpenFileName(ofn);
    }

    public static bool GetSFN([In, Out] OpenFileName ofn)
    {
        return GetSaveFileName(ofn);
    }
}
