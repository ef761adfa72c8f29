/*
 * Manages a fixed pool of popup buttons on a dfPanel. Init creates count prefab instances and
 * hides them, and AddButton later reveals the next unused one, sets its sprite, id and label, and
 * stores its callback. OnButtonClick finds the sender's index in the pool and calls the callback
 * stored at that index. Clear drops the callbacks and hides every slot, so filling starts over at
 * the first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PopupMenu : MonoBehaviour {

    public bool autoHide = false;
    private Vector3 offset;
    public int Count {
        get {
            return actions.Count;
        }
        set {

        }
    }
    public bool IsOpen {
        get {
            return gameObject.activeSelf;
        }
        set {

        }
    }
    public List<GameObject> buttons = new List<GameObject>();
    List<System.Action<StandardButton>> actions = new List<System.Action<StandardButton>>();
    public void Init(GameObject prefab, int count, Vector3 offset) {
        gameObject.SetActive(true);
        dfPanel panel = GetComponent<dfPanel>();
        for (int i = 0; i < count; i++) {
            GameObject go = panel.AddPrefab(prefab).gameObject;
            // Stacks slots downward 70 units apart from 768: slot 0 sits at y 768 and slot 1 at
            // 698, both shifted by offset.
            go.GetComponent<dfControl>().RelativePosition = new Vector3(0, 768 - i * 70) + offset;
            buttons.Add(go);
            go.SetActive(false);
        }
    }
    // Use this for initialization
    void Start() {
    }

    public void OnClick(dfControl control, dfMouseEventArgs args) {
        if (autoHide)
            Hide();
    }
    public void OnButtonClick(StandardButton sender) {
        if (buttons.Contains(sender.gameObject)) {
            actions[buttons.IndexOf(sender.gameObject)](sender);
        }
    }
    public void Clear() {
        actions.Clear();
        foreach (var item in buttons) {
            item.SetActive(false);
        }
    }
    public virtual void Show(bool clear = false) {
        gameObject.SetActive(true);
        GetComponent<dfPanel>().BringToFront();
        if (clear)
            Clear();
    }
    public virtual void Hide() {
        gameObject.SetActive(false);
    }
    public void AddButton(string caption, string spriteName, System.Action<StandardButton> onButtonClick, string id = "") {
        if (buttons.Count == 0)
            return;
        // The next slot is the one at the index equal to the number of stored callbacks, which
        // keeps actions[i] paired with buttons[i] for OnButtonClick.
        var button = buttons[Count];
        button.SetActive(true);
        button.GetComponent<StandardButton>().id = id;
        button.GetComponentInChildren<dfSprite>().SpriteName = spriteName;
        WidePopup popup = button.GetComponent<WidePopup>();
        // WidePopup slots rename both labels to "lbl" plus id and pass them to
        // UIManager.Translate, so caption is used only for other slots.
        if (popup != null) {
            popup.labelLowRes.name = "lbl" + id;
            popup.labelNormal.name = "lbl" + id;
            UIManager.Translate(popup.labelLowRes.gameObject);
            UIManager.Translate(popup.labelNormal.gameObject);

        }
        else {
            var label = button.GetComponentInChildren<dfLabel>();
            label.Text = caption;
        }
        actions.Add(onButtonClick);
        button.name = id;
    }

    public virtual void Translate() {
        foreach (var popup in buttons) {
            popup.GetComponent<WidePopup>().Translate();
        }
    }
}
