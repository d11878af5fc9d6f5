// Stand-in for Unity's UI toolkit (UnityEngine.UIElements), which is not rebuilt here: elements, their
// events, and a UIDocument whose tree is built from a UXML file. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine.UIElements
{
    public enum DisplayStyle
    {
        Flex,
        None
    }

    public class Style
    {
        public DisplayStyle display = DisplayStyle.Flex;
    }

    public delegate void EventCallback<in TEventType>(TEventType evt);

    public class EventBase
    {
        public VisualElement currentTarget;
    }

    public class ClickEvent : EventBase
    {
    }

    public class ChangeEvent<T> : EventBase
    {
        public T previousValue;
        public T newValue;
    }

    public class VisualElement
    {
        public string name;
        public Style style = new Style();
        List<VisualElement> children = new List<VisualElement>();
        List<Delegate> callbacks = new List<Delegate>();

        public void Add(VisualElement child)
        {
            children.Add(child);
        }

        public IEnumerable<VisualElement> Children()
        {
            return children;
        }

        /// <summary>
        /// The first element below this one of type T with that name.
        /// </summary>
        public T Q<T>(string name) where T : VisualElement
        {
            foreach (VisualElement child in children)
            {
                if (child is T found && child.name == name)
                {
                    return found;
                }
                T below = child.Q<T>(name);
                if (below != null)
                {
                    return below;
                }
            }
            return null;
        }

        public void RegisterCallback<T>(EventCallback<T> callback) where T : EventBase
        {
            if (!callbacks.Contains(callback))
            {
                callbacks.Add(callback);
            }
        }

        /// <summary>
        /// Only this element's own callbacks run, and only those registered for exactly the event's
        /// type. In Unity, a ClickEvent or ChangeEvent also travels through the element's parents.
        /// </summary>
        public virtual void SendEvent(EventBase evt)
        {
            evt.currentTarget = this;
            foreach (Delegate callback in callbacks.ToList())
            {
                if (callback.GetType().GetGenericArguments()[0] == evt.GetType())
                {
                    callback.DynamicInvoke(evt);
                }
            }
        }
    }

    public class Button : VisualElement
    {
    }

    public class Label : VisualElement
    {
        public string text = "";
    }

    /// <summary>
    /// A field raises ChangeEvent only when its value changes.
    /// </summary>
    public class BaseField<T> : VisualElement
    {
        T fieldValue;

        public virtual T value
        {
            get { return fieldValue; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(fieldValue, value))
                {
                    return;
                }
                ChangeEvent<T> evt = new ChangeEvent<T> { previousValue = fieldValue, newValue = value };
                fieldValue = value;
                SendEvent(evt);
            }
        }

        public void RegisterValueChangedCallback(EventCallback<ChangeEvent<T>> callback)
        {
            RegisterCallback(callback);
        }
    }

    public class TextField : BaseField<string>
    {
        public TextField()
        {
            value = "";
        }

        public string text
        {
            get { return value; }
        }
    }

    public class Toggle : BaseField<bool>
    {
        // A click flips the value before the click callbacks run.
        public override void SendEvent(EventBase evt)
        {
            if (evt is ClickEvent)
            {
                value = !value;
            }
            base.SendEvent(evt);
        }
    }

    public class DropdownField : BaseField<string>
    {
        public List<string> choices = new List<string>();

        public int index
        {
            get { return choices.IndexOf(value); }
            set { this.value = value >= 0 && value < choices.Count ? choices[value] : null; }
        }
    }

    /// <summary>
    /// Builds its tree from the UXML file at uxmlPath: one element per UXML element, typed by its tag.
    /// </summary>
    public class UIDocument : MonoBehaviour
    {
        public string uxmlPath;
        VisualElement root;

        public VisualElement rootVisualElement
        {
            get
            {
                if (root == null)
                {
                    root = Build(XDocument.Load(uxmlPath).Root);
                }
                return root;
            }
        }

        static VisualElement Build(XElement xml)
        {
            Type type = typeof(VisualElement).Assembly.GetType("UnityEngine.UIElements." + xml.Name.LocalName) ?? typeof(VisualElement);
            VisualElement element = (VisualElement)Activator.CreateInstance(type);
            element.name = (string)xml.Attribute("name");
            if (element is DropdownField dropdown)
            {
                dropdown.choices = ((string)xml.Attribute("choices") ?? "").Split(',').ToList();
                dropdown.index = (int?)xml.Attribute("index") ?? -1;
            }
            foreach (XElement child in xml.Elements())
            {
                element.Add(Build(child));
            }
            return element;
        }
    }
}
