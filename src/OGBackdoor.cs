using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The debug panel (TechMgr.Backdoor). EnableKnob shows the knob; the first press authorizes the
/// panel (onBackdoorAuthorizedDelegate, which lets the plugins and the game add their entries) and
/// every press opens or closes it. Each entry is a UI object under the panel: a title or status is
/// a Text, a button is a Button on an object named by its label (a label already used gets the
/// current title in front, e.g. "[ OGAd ] Enable/Disable Logs").
/// </summary>
public class OGBackdoor : MonoBehaviour
{
    public const string KnobName = "BackdoorKnob";
    public const string PanelName = "BackdoorPanel";
    public const string StatusName = "BackdoorStatus";

    public Action onBackdoorAuthorizedDelegate;

    private GameObject knob;
    private GameObject panel;
    private Text statusText;
    private string currentTitle = string.Empty;
    private HashSet<string> entryNames = new HashSet<string>();
    private bool isAuthorized;

    void Awake()
    {
        knob = NewEntry(KnobName, transform);
        knob.AddComponent<Button>().onClick.AddListener(OnKnobClicked);
        AddLabel(knob, "Backdoor");
        knob.SetActive(false);

        panel = NewEntry(PanelName, transform);
        panel.SetActive(false);
        statusText = AddLabel(NewEntry(StatusName, panel.transform), string.Empty);
    }

    public void EnableKnob()
    {
        knob.SetActive(true);
    }

    private void OnKnobClicked()
    {
        if (!isAuthorized)
        {
            isAuthorized = true;
            TechMgr.Stats.db.hasOpenedBackdoor = true;
            TechMgr.Datastore.SaveModelToDisk<OGStatsDb>();
            if (onBackdoorAuthorizedDelegate != null)
            {
                onBackdoorAuthorizedDelegate();
            }
        }
        panel.SetActive(!panel.activeSelf);
    }

    public void AddTitle(string title)
    {
        currentTitle = title;
        AddLabel(NewEntry(UniqueName(title), panel.transform), title);
    }

    public void AddButton(string label, Action action)
    {
        GameObject entry = NewEntry(UniqueName(label), panel.transform);
        entry.AddComponent<Button>().onClick.AddListener(() => action());
        AddLabel(entry, label);
    }

    public void AddSpacing()
    {
        NewEntry("Spacing", panel.transform);
    }

    public void SetStatus(string status)
    {
        statusText.text = status;
        Debug.Log("[Backdoor] " + status);
    }

    private string UniqueName(string label)
    {
        string name = entryNames.Contains(label) ? currentTitle + " " + label : label;
        entryNames.Add(name);
        return name;
    }

    private static GameObject NewEntry(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    private static Text AddLabel(GameObject entry, string text)
    {
        Text label = entry.AddComponent<Text>();
        label.text = text;
        return label;
    }
}
