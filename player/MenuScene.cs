/*
 * Builds the menu scene in code: a main camera, a MenuManager, and one canvas holding four panels
 * (start, hero select, intro text, settings) plus a Mutes object and a black overlay. Only the
 * start panel is built with the active flag true; the select, text and setting panels and Mutes
 * are built with it false. Buttons are wired either to MenuManager or to the panel that owns them.
 * The panel roots are handed to MenuManager at the very end, after every panel exists.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// MenuScene as the scene file holds it: start, select, intro text and setting panels.
/// </summary>
static class MenuScene
{
    /// <summary>The intro that TextPanel shows a page at a time (pages split on ';').</summary>
    public const string Intro = "森林深处的怪物越来越多了。;库克、杰拉德和班尼决定结伴穿过这片森林。;每过一天都要消耗补给，补给耗尽之前一定要走出去！";

    public static void Create()
    {
        Build.MainCamera();
        MenuManager menu = Build.Go("MenuManager", null, true, typeof(MenuManager)).GetComponent<MenuManager>();
        Transform canvas = Build.Canvas().transform;

        GameObject start = Build.Ui("StartPanel", canvas, true, typeof(Image), typeof(StartPanel));
        // Alpha 0 hides the panel's own Image while keeping it as a component.
        start.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        StartPanel startPanel = start.GetComponent<StartPanel>();
        // Two of the four start buttons call MenuManager and the other two call StartPanel.
        // MenuButton gives each of them a click sound and a label.
        startPanel.StartBtn = MenuButton("StartBtn", start.transform, "新游戏", menu.OnClickNewGameBtn);
        startPanel.ContinuGame = MenuButton("ContinueBtn", start.transform, "继续游戏", startPanel.OnClickContinueGame);
        startPanel.SetBtn = MenuButton("SettingBtn", start.transform, "设置", menu.OnClickSettingBtn);
        startPanel.QuitBtn = MenuButton("QuitBtn", start.transform, "退出", startPanel.OnClickQuitGame);

        GameObject select = Build.Ui("SelectPanel", canvas, false, typeof(SelectPanel));
        SelectPanel selectPanel = select.GetComponent<SelectPanel>();
        // The count of 3 here, the images array length and the loop bound below must change
        // together, because the loop fills images[i] for i = 0..2.
        selectPanel.Sprites = Build.Sprites("Hero", 3);
        selectPanel.images = new Image[3];
        Button diff = Build.Button("DiffBtn", select.transform, selectPanel.OnClickDiff);
        // This single DOTweenAnimation becomes TweenAnimDiff on all three cards.
        DOTweenAnimation diffTween = diff.gameObject.AddComponent<DOTweenAnimation>();
        selectPanel.diffText = Build.Text("DiffText", diff.transform, "简单");
        selectPanel.DiffDesText = Build.Text("DiffDes", select.transform);
        // One CharInfo object and one set of six texts are shared by every card, so the cards all
        // write into the same info view.
        GameObject info = Build.Ui("CharInfo", select.transform, false, typeof(DOTweenAnimation));
        Transform from = Build.Ui("InfoFrom", select.transform).transform;
        // InfoFrom sits at x = -300 and InfoTo keeps its built position. Each card gets both as
        // its from and to.
        from.position = new Vector3(-300, 0, 0);
        Transform to = Build.Ui("InfoTo", select.transform).transform;
        Text name = Build.Text("Name", info.transform), life = Build.Text("Life", info.transform),
            attack = Build.Text("Attack", info.transform), intro = Build.Text("Intro", info.transform),
            talent = Build.Text("Talent", info.transform), skills = Build.Text("Skills", info.transform);
        for (int i = 0; i < 3; i++)
        {
            GameObject card = Build.Ui("Hero" + i, select.transform, true, typeof(Image), typeof(Animator), typeof(CharImage));
            CharImage charImage = card.GetComponent<CharImage>();
            // The string must match the field name in CharImage, because it is set by name and not
            // by a direct assignment.
            Build.Set(charImage, "index", i);
            // The chained assignment stores the same Image both on the card and in
            // selectPanel.images[i].
            charImage.charImage = selectPanel.images[i] = card.GetComponent<Image>();
            charImage.anim = card.GetComponent<Animator>();
            charImage.from = from;
            charImage.to = to;
            charImage.charInfo = info;
            charImage.cheerName = name;
            charImage.cheerHp = life;
            charImage.cheerAttack = attack;
            charImage.cheerIntroduction = intro;
            charImage.cheerTalent = talent;
            charImage.cheerSkill = skills;
            charImage.TweenAnimStart = info.GetComponent<DOTweenAnimation>();
            charImage.TweenAnimDiff = diffTween;
        }
        // This StartBtn is a different object from the start panel's StartBtn, because it hangs
        // under SelectPanel.
        Build.Button("StartBtn", select.transform, menu.SelectPanelTurnToTextPanel);

        GameObject text = Build.Ui("TextPanel", canvas, false, typeof(TextPanel));
        TextPanel textPanel = text.GetComponent<TextPanel>();
        // Content carries the whole Intro string and is hidden on the next line. Show starts with
        // no text.
        textPanel.contentText = Build.Text("Content", text.transform, Intro);
        textPanel.contentText.gameObject.SetActive(false);
        textPanel.Showtext = Build.Text("Show", text.transform);
        textPanel.ClickTip = Build.Ui<Image>("ClickTip", text.transform, false);
        textPanel.Speed = 1;

        GameObject setting = Build.Ui("SettingPanel", canvas, false);
        VolumeSlider("VolumeSlider", setting.transform, SliderSoundValue.SliderType.Volume);
        VolumeSlider("MusicSlider", setting.transform, SliderSoundValue.SliderType.Music);
        VolumeSlider("SFXSlider", setting.transform, SliderSoundValue.SliderType.SFX);
        Build.Button("BackBtn", setting.transform, menu.SettingPanelTurnToStartPanel);

        // These four references are assigned only after all panels are built.
        menu.StartPanel = start;
        menu.SelectPanel = select;
        menu.TextPanel = text;
        menu.SettingPanel = setting;
        menu.MutesGos = Build.Ui("Mutes", canvas, false);
        menu.Black = Build.Black(canvas);
        menu.duration = 1;
    }

    /// <summary>
    /// Builds a button wired to onClick, adds a StartPanelButton whose click sound is named
    /// "Click", and adds a Label child holding the given text.
    /// </summary>
    static Button MenuButton(string name, Transform parent, string label, UnityAction onClick)
    {
        Button button = Build.Button(name, parent, onClick);
        button.gameObject.AddComponent<StartPanelButton>().OnClickPlayerSound = "Click";
        Build.Text("Label", button.transform, label);
        return button;
    }

    /// <summary>
    /// Adds a SliderSoundValue under parent and sets its type. The three sliders differ only in
    /// name and type.
    /// </summary>
    static void VolumeSlider(string name, Transform parent, SliderSoundValue.SliderType type) =>
        Build.Ui<SliderSoundValue>(name, parent).sliderType = type;
}
