// Small helpers for the scene builders: named objects with components, tappable buttons, and a
// filler that gives a script's unset object fields placeholder objects named after the fields.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static class Build
    {
        /// <summary>
        /// A named object under parent (a scene root for null), with these components added in
        /// order once it sits in its place.
        /// </summary>
        public static GameObject Make(string name, GameObject parent, params Type[] components)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
                go.transform.parent = parent.transform;
            foreach (Type type in components)
                go.AddComponent(type);
            return go;
        }

        /// <summary>
        /// A tappable button: collider, sprite, UIButton, and a UIButtonMessage sending function
        /// to target (the button itself for null).
        /// </summary>
        public static GameObject Button(string name, GameObject parent, GameObject target, string function)
        {
            GameObject go = Make(name, parent, typeof(Collider), typeof(UISprite), typeof(UIButton), typeof(UIButtonMessage));
            go.GetComponent<UIButton>().tweenTarget = go;
            UIButtonMessage message = go.GetComponent<UIButtonMessage>();
            message.target = target;
            message.functionName = function;
            return go;
        }

        public static UILabel Label(string name, GameObject parent)
        {
            return Make(name, parent, typeof(UILabel)).GetComponent<UILabel>();
        }

        /// <summary>
        /// An object with a sprite and AlphaBlack, as the scripts' black overlays are.
        /// </summary>
        public static GameObject Black(string name, GameObject parent)
        {
            return Make(name, parent, typeof(UISprite), typeof(AlphaBlack));
        }

        /// <summary>
        /// Gives every unset public field of the script that holds an object, a component or an
        /// array of objects a placeholder: a child object named after the field (arrays: count
        /// children named field0, field1, ...), carrying the component the field wants.
        /// </summary>
        public static void Fill(Component script, int count = 4)
        {
            foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.GetValue(script) != null && !(field.GetValue(script) is Array && ((Array)field.GetValue(script)).Length == 0))
                    continue;
                Type type = field.FieldType;
                if (type.IsArray && IsPart(type.GetElementType()))
                {
                    Array parts = Array.CreateInstance(type.GetElementType(), count);
                    for (int i = 0; i < count; i++)
                        parts.SetValue(Part(field.Name + i, script.gameObject, type.GetElementType()), i);
                    field.SetValue(script, parts);
                }
                else if (IsPart(type))
                {
                    field.SetValue(script, Part(field.Name, script.gameObject, type));
                }
            }
        }

        private static bool IsPart(Type type)
        {
            return type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && type != typeof(Transform));
        }

        private static object Part(string name, GameObject parent, Type type)
        {
            if (type == typeof(GameObject))
                return Make(name, parent);
            if (type == typeof(UIButton))
            {
                GameObject button = Make(name, parent, typeof(Collider), typeof(UISprite), typeof(UIButton));
                button.GetComponent<UIButton>().tweenTarget = button;
                return button.GetComponent<UIButton>();
            }
            return Make(name, parent, type).GetComponent(type);
        }

        public static AudioClip[] Clips(string name, int count)
        {
            AudioClip[] clips = new AudioClip[count];
            for (int i = 0; i < count; i++)
                clips[i] = new AudioClip { name = name + i };
            return clips;
        }

        public static List<Texture> Textures(string name, int count)
        {
            List<Texture> textures = new List<Texture>();
            for (int i = 0; i < count; i++)
                textures.Add(new Texture { name = name + i });
            return textures;
        }
    }
}
