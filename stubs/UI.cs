// Stand-in for Unity's UI controls and events, not the engine: only the members the scripts call.
// Setting a control's value by code fires its onValueChanged when the value changes, as in the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected List<Delegate> calls = new List<Delegate>();
        public void RemoveAllListeners() => calls.Clear();

        internal UnityEventBase copy(Func<Delegate, Delegate> map)
        {
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            copy.calls = calls.Select(map).ToList();
            return copy;
        }
    }

    // Invoke runs over a copy of the listeners, since handlers rebind them; a null listener is skipped.
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke()
        {
            foreach (UnityAction call in calls.ToList())
                call?.Invoke();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToList())
                call?.Invoke(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Behaviour
    {
        public enum ContentType { Standard, IntegerNumber }
        /// <summary>
        /// contentType is only stored: the text setter takes any string, unlike Unity, whose
        /// IntegerNumber field filters the characters set.
        /// </summary>
        public ContentType contentType;
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        string current = "";

        public string text
        {
            get => current;
            set
            {
                if (current == value)
                    return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Behaviour
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        int current;

        public int value
        {
            get => current;
            set
            {
                value = Math.Clamp(value, 0, Math.Max(options.Count - 1, 0));
                if (current == value)
                    return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            current = 0;
        }

        public void AddOptions(List<OptionData> newOptions) => options.AddRange(newOptions);
    }

    public class Toggle : Behaviour
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool current;

        public bool isOn
        {
            get => current;
            set
            {
                if (current == value)
                    return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }

        public void SetIsOnWithoutNotify(bool value) => current = value;
    }

    public class Slider : Behaviour
    {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        float current, max = 1;
        /// <summary>
        /// minValue is a plain field, so changing it does not re-clamp value here, unlike Unity's
        /// setter.
        /// </summary>
        public float minValue = 0;

        public float value
        {
            get => current;
            set
            {
                value = Math.Clamp(value, minValue, max);
                if (current == value)
                    return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }

        public float maxValue
        {
            get => max;
            set
            {
                max = value;
                this.value = current;
            }
        }
    }
}
