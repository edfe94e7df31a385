/*
 * Wires a settings panel that relabels its controls on language change and applies choices only on
 * confirm, then closes itself: confirm sets the sun angle and skybox from the environment choice,
 * the time scale from the slider and the checkerboard multiplier from the chosen label.
 */
using PELDENOR;
using NW.GameFacde;
using System.Singleton;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 设置界面
/// </summary>
public class SetPanel : BasePanel
{
    /// <summary>
    /// Maps checkerboard labels to multipliers, and the keys become the dropdown options and are
    /// looked up again on confirm, so each option text must stay a key here.
    /// </summary>
    private readonly static Dictionary<string, int> CheckerboardItems = new Dictionary<string, int>()
    {
        { "1X", 1 },
        { "2X", 2 },
    };

    public Button CloseButton;
    public Dropdown EnvironmentDropDown;
    public Slider SpeedSlider;
    public Text SpeedText;
    public Button ConfigButton;
    public Dropdown CheckerboardDropDown;
    public Light Sun;
    public List<Cubemap> SkyboxList = new List<Cubemap>();
    Text _environmentTxt;
    Text _checkerboardTxt;

    public override void OnInit()
    {
        base.OnInit();
        CloseButton.onClick.AddListener(OnCloseButton);
        EnvironmentDropDown.onValueChanged.AddListener(OnEnvironmentDropDown);
        SpeedSlider.onValueChanged.AddListener(OnSpeedSlider);
        ConfigButton.onClick.AddListener(OnConfigButton);
        CheckerboardDropDown.ClearOptions();
        CheckerboardDropDown.AddOptions(CheckerboardItems.Select(p => p.Key).ToList());

        // Relies on these child paths existing under the panel, and SwitchLanguage uses the
        // captions it keeps.
        _environmentTxt = transform.Find("Image/Vertical/environment/Text").GetComponent<Text>();
        _checkerboardTxt = transform.Find("Image/Vertical/checkerboard/Text").GetComponent<Text>();
    }
    public override void OnEnter()
    {
        base.OnEnter();
        // Looks the sun light up by name on every entry, which replaces whatever was assigned
        // before.
        Sun = GameObject.Find("Sun").GetComponent<Light>();
    }
    public override void SwitchLanguage(Language language)
    {
        ConfigButton.GetComponentInChildren<Text>().text = LanguageSingleton.Instance.GetValue("Confirm", language);

        _environmentTxt.text = LanguageSingleton.Instance.GetValue("Background", language);
        List<string> environmentOptions = new List<string>()
        {
            LanguageSingleton.Instance.GetValue("Daytime", language),
            LanguageSingleton.Instance.GetValue("Dusk", language),
            LanguageSingleton.Instance.GetValue("Night", language),
        };
        // Rebuilding the options can reset the selection, so the index is saved and restored
        // without firing the change handler.
        var value = EnvironmentDropDown.value;
        EnvironmentDropDown.ClearOptions();
        EnvironmentDropDown.AddOptions(environmentOptions);
        EnvironmentDropDown.SetValueWithoutNotify(value);

        _checkerboardTxt.text = LanguageSingleton.Instance.GetValue("Chessboard", language);
        // "Accelerate" is a format pattern whose placeholder gets the slider value truncated to
        // int, so 2.7 shows as 2.
        SpeedText.text = string.Format(LanguageSingleton.Instance.GetValue("Accelerate", language), (int)SpeedSlider.value);
    }
    public void OnCloseButton()
    {
        Facde.M_UI.PopPanel();
    }
    /// <summary>
    /// 玩家背景
    /// </summary>
    /// <param name="value"></param>
    public void OnEnvironmentDropDown(int value)
    {

    }
    /// <summary>
    /// Moving the slider only updates the caption, using the current language, and speed is applied
    /// on confirm.
    /// </summary>
    public void OnSpeedSlider(float value)
    {
        SpeedText.text = string.Format(LanguageSingleton.Instance.GetValue("Accelerate"), (int)value);
    }
    /// <summary>
    /// 确认按键
    /// </summary>
    public void OnConfigButton()
    {
        int environmentIndex = EnvironmentDropDown.value;
        int speed = (int)SpeedSlider.value;

        //环境
        Sun.transform.rotation = (environmentIndex < 1 ? Quaternion.Euler(90, 0, 0) : Quaternion.Euler(-22, 0, 0));
        // SkyboxList needs an entry for each environment option index, and DynamicGI then
        // refreshes ambient lighting from the new skybox.
        RenderSettings.skybox.SetTexture("_Tex", SkyboxList[environmentIndex]);
        DynamicGI.UpdateEnvironment();

        //加速度
        Time.timeScale = speed;

        //棋盘
        string key =  CheckerboardDropDown.options[CheckerboardDropDown.value].text;
        // The selected label, for example "2X", is turned back into its multiplier, 2.
        CheckerboardSingleton.Instance.SetCheckerboardTimes(CheckerboardItems[key]);

        Facde.M_UI.PopPanel();
    }
}
