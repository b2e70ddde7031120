// A plain stand-in for Unity's UnityEngine.UI, not the engine: only the members that src/ and
// example/ call.
using System;

namespace UnityEngine.UI;

public class Text : Component
{
    public string text;
}

public class Button : Component
{
    public ButtonClickedEvent onClick = new ButtonClickedEvent();

    public class ButtonClickedEvent
    {
        Action listeners;

        public void AddListener(Action call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}
