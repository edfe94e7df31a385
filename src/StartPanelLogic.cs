/*
 * Runs the start panel, which connects to a server, loads a local recording, cycles the language
 * or quits. Both playback paths close the panel and switch to the playback procedure, with NET
 * read state after a successful connection and LOCAL after loading a file. Panel raycasts are
 * blocked while a connection attempt is pending and are enabled again on failure or on re-entry.
 */
using SolraDor;
using PELDENOR;
using NW.GameFacde;
using System.Singleton;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 开始界面
/// </summary>
public class StartPanelLogic:BasePanel
{
    public Button ConnectButton;
    public Button ReaderButton;
    public Button QuitButton;
    public Button LanguageButton;

    #region 功能
    public override void OnInit()
    {
        base.OnInit();
        ConnectButton.onClick.AddListener(OnClickConnectButton);
        ReaderButton.onClick.AddListener(OnClickReaderButton);
        QuitButton.onClick.AddListener(OnQuitButton);
        LanguageButton.onClick.AddListener(OnLanguageButton);

        // A successful connection enters playback through the parameterless overload, and a
        // failure unblocks input so the user can retry.
        Facde.M_Network.ConnectSuccessEvent += SwitchPlayBackProcedure;
        Facde.M_Network.ConnectFailEvent += () => canvasGroup.blocksRaycasts = true;

        // Shows a short label for the current language, and languages other than these three leave
        // the text unchanged.
        switch (LanguageSingleton.Instance.CurrentLanguage)
        {
            case Language.Chinese:
                LanguageButton.GetComponentInChildren<Text>().text = "中";
                break;
            case Language.English:
                LanguageButton.GetComponentInChildren<Text>().text = "EN";
                break;
            case Language.Russian:
                LanguageButton.GetComponentInChildren<Text>().text = "Ru";
                break;
        }
    }
    public override void OnEnter()
    {
        base.OnEnter();
        canvasGroup.blocksRaycasts = true;
    }

    public override void SwitchLanguage(Language language)
    {
        ConnectButton.GetComponentInChildren<Text>().text = LanguageSingleton.Instance.GetValue("Connect Litebeego", language);
        QuitButton.GetComponentInChildren<Text>().text = LanguageSingleton.Instance.GetValue("Log out", language);
    }

    public void OnClickConnectButton()
    {
        if (Facde.M_Network.IsConnect)
        {
            SwitchPlayBackProcedure();
        }
        else
        {
            // When not connected, the switch to playback happens later through ConnectSuccessEvent
            // rather than here.
            Facde.M_Network.SetIPPort("127.0.0.1", 20191);
            Facde.M_Network.ConnectServer(1);
        }

        // Input is blocked in both branches, and after an immediate switch the panel has already
        // been popped.
        canvasGroup.blocksRaycasts = false;
    }
    public void OnClickReaderButton()
    {
        // Reads a JSON config from the path GetOpenJsonFilePath returns, converts it to command
        // data and stores it on the playback procedure before switching in LOCAL mode.
        CommandData cmdData = GlobalVariable.ConvertTo(GlobalTools.LoadConfig<UWA_NetData>(GlobalTools.GetOpenJsonFilePath()));
        Facde.M_Procedure.GetProcedure<PlayBackProcedure>().CommandData = cmdData;

        SwitchPlayBackProcedure(ENUM_ReadState.LOCAL);
    }
    public void SwitchPlayBackProcedure(ENUM_ReadState state)
    {
        Facde.M_UI.PopPanel();
        // The read state is set before SwitchProcedure so it is already in place when the playback
        // procedure is entered.
        Facde.M_Procedure.GetProcedure<PlayBackProcedure>().ReadState = state;
        Facde.M_Procedure.SwitchProcedure<PlayBackProcedure>();
    }
    public void SwitchPlayBackProcedure()
    {
        Facde.M_UI.PopPanel();
        Facde.M_Procedure.GetProcedure<PlayBackProcedure>().ReadState = ENUM_ReadState.NET;
        Facde.M_Procedure.SwitchProcedure<PlayBackProcedure>();
    }
    public void OnQuitButton()
    {
        Application.Quit();
    }
    public void OnLanguageButton()
    {
        // The label update repeats the mapping used in OnInit.
        LanguageSingleton.Instance.SwitchNextLanguage();

        switch (LanguageSingleton.Instance.CurrentLanguage)
        {
            case Language.Chinese:
                LanguageButton.GetComponentInChildren<Text>().text = "中";
                break;
            case Language.English:
                LanguageButton.GetComponentInChildren<Text>().text = "EN";
                break;
            case Language.Russian:
                LanguageButton.GetComponentInChildren<Text>().text = "Ru";
                break;
        }
    }
    public void OnApplicationQuit()
    {
        // Disconnects on application quit only while a connection is open.
        if (Facde.M_Network.IsConnect)
        {
            Facde.M_Network.DisconnectServer();
        }
    }
    #endregion

}
