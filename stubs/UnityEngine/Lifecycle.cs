// Stand-in for the Unity engine: the scripts' life cycle (Awake, OnEnable, Start, ..., OnDestroy).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

    internal enum Hook { Awake, OnEnable, Start, FixedUpdate, Update, OnGUI, OnDisable, OnDestroy, OnApplicationFocus }

    static class Lifecycle {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, MethodInfo[]> hookTables = new Dictionary<Type, MethodInfo[]>();
        static readonly object[] focusTrue = { true };

        // The life-cycle methods of the script's type, looked up once per type.
        internal static MethodInfo Find(MonoBehaviour script, Hook hook) {
            MethodInfo[] table = script.hooks;
            if (table == null) {
                Type type = script.GetType();
                if (!hookTables.TryGetValue(type, out table)) {
                    Hook[] all = (Hook[])Enum.GetValues(typeof(Hook));
                    table = new MethodInfo[all.Length];
                    foreach (Hook h in all) table[(int)h] = Find(type, h.ToString());
                    hookTables[type] = table;
                }
                script.hooks = table;
            }
            return table[(int)hook];
        }

        // The script's own method of that name (public or private, on its type or a base type
        // below MonoBehaviour) taking no parameters, or taking one bool for OnApplicationFocus.
        internal static MethodInfo Find(Type type, string name) {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            Type[] parameters = name == "OnApplicationFocus" ? new[] { typeof(bool) } : Type.EmptyTypes;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                                          | BindingFlags.DeclaredOnly, null, parameters, null);
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static void Call(MonoBehaviour script, string name) {
            MethodInfo method = Find(script.GetType(), name);
            if (method != null) Invoke(script, method, null);
        }

        internal static void Call(MonoBehaviour script, Hook hook) {
            MethodInfo method = Find(script, hook);
            // OnApplicationFocus always receives true here, while Unity passes false when the
            // application loses focus.
            if (method != null) Invoke(script, method, hook == Hook.OnApplicationFocus ? focusTrue : null);
        }

        // Every call into a script goes through here: what it throws is printed and the frame goes on.
        internal static void Invoke(MonoBehaviour script, MethodInfo method, object[] args) {
            try {
                method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
            } catch (Exception e) {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.Error.WriteLine(e.GetType().FullName + ": " + e.Message + Environment.NewLine + e.StackTrace);
            }
        }

        // Active in the scene and enabled: gets frame calls.
        internal static bool Runs(MonoBehaviour script) {
            GameObject go = script.owner;
            return !script.destroyed && script.awoken && script.enabled && !(go is null) && go.inScene
                && !go.destroyed && go.activeInHierarchy;
        }

        // Brings a script's Awake/OnEnable/OnDisable calls in line with its object's state.
        internal static void Refresh(MonoBehaviour script) {
            GameObject go = script.owner;
            if (script.destroyed || go is null || !go.inScene || go.destroyed) return;
            if (!go.activeInHierarchy) {
                if (script.enableCalled) {
                    script.enableCalled = false;
                    Call(script, Hook.OnDisable);
                }
                return;
            }
            if (!script.awoken) {
                script.awoken = true;
                Call(script, Hook.Awake);
                if (script.destroyed || go.destroyed) return;
            }
            bool wanted = script.enabled && go.activeInHierarchy;
            if (wanted != script.enableCalled) {
                script.enableCalled = wanted;
                Call(script, wanted ? Hook.OnEnable : Hook.OnDisable);
            }
        }

        internal static List<MonoBehaviour> ScriptsOf(List<GameObject> objects) {
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject go in objects) {
                foreach (Component c in go.components) {
                    if (c is MonoBehaviour script) scripts.Add(script);
                }
            }
            scripts.Sort((a, b) => a.serial.CompareTo(b.serial));
            return scripts;
        }

        internal static void RefreshTree(GameObject root) {
            if (root is null || !root.inScene) return;
            List<GameObject> objects = new List<GameObject>();
            root.CollectTree(objects);
            foreach (MonoBehaviour script in ScriptsOf(objects)) Refresh(script);
        }

        internal static void DestroyGameObject(GameObject root) {
            if (root.dying) return;
            List<GameObject> objects = new List<GameObject>();
            root.CollectTree(objects);
            foreach (GameObject go in objects) go.dying = true;
            Transform parent = root.transform.parentTransform;
            if (!(parent is null)) {
                parent.children.Remove(root.transform);
                root.transform.parentTransform = null;
            }
            List<MonoBehaviour> scripts = ScriptsOf(objects);
            foreach (MonoBehaviour script in scripts) {
                if (script.enableCalled && !script.destroyed) {
                    script.enableCalled = false;
                    Call(script, Hook.OnDisable);
                }
            }
            foreach (MonoBehaviour script in scripts) {
                if (script.awoken && !script.destroyed && script.owner.inScene) Call(script, Hook.OnDestroy);
            }
            foreach (GameObject go in objects) {
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
        }

        internal static void DestroyComponent(Component component) {
            // A Transform is left in place without any message; Unity refuses too but logs an
            // error.
            if (component is Transform) return;
            if (component is MonoBehaviour script) {
                if (script.enableCalled) {
                    script.enableCalled = false;
                    Call(script, Hook.OnDisable);
                }
                if (script.awoken && script.owner.inScene) Call(script, Hook.OnDestroy);
            }
            component.destroyed = true;
            component.owner?.components.Remove(component);
        }
    }
}
