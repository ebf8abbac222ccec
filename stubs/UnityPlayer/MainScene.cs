// The host's part (stand-in for what the Unity player does with the main scene): creates the scene's
// start objects with the components and inspector-set fields that the start path reads. No scene file
// is read: the objects are those of SceneSpec, named as the client looks them up.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Jalberel.Shared;
using UnityEngine;

namespace UnityPlayer
{
    public static class MainScene
    {
        private static readonly Assembly[] ComponentAssemblies =
        {
            typeof(Init).Assembly,       // the client scripts
            typeof(GameObject).Assembly, // the engine and the outside assets
            typeof(MainScene).Assembly,  // the host's own scene parts
        };

        /// <summary>
        /// Builds the main scene as Unity loads it: every object and component is created first (inactive, inspector
        /// fields filled), then the roots are activated in scene order, Init first, which runs their Awake. Start runs
        /// on the first frame. Returns the root objects.
        /// </summary>
        public static List<GameObject> Build()
        {
            // The player settings' bundle identifier, as a real build of the game has it.
            Application.identifier = GameSettings.ClientPackageName;

            var roots = new List<GameObject>();
            var objects = new Dictionary<string, GameObject>();
            var hidden = new HashSet<GameObject>();

            foreach (string line in SceneSpec.Lines)
            {
                Add(line, roots, objects, hidden);
            }

            foreach (string row in SceneSpec.MessageRows)
            {
                Add(row, roots, objects, hidden);
            }

            foreach (string bar in SceneSpec.InfoBars)
            {
                Add(bar + "/fill: UISprite", roots, objects, hidden);
                Add(bar + "/label: TextMeshPro", roots, objects, hidden);
            }

            Dictionary<string, GameObject> prefabs = RegisterPrefabs();
            SetInspectorFields(objects, prefabs);
            foreach (GameObject go in roots.Concat(prefabs.Values))
            {
                FillSerializedObjects(go);
            }
            foreach (string line in SceneSpec.ButtonClicks.Concat(SceneSpec.MessageRowClicks).Concat(SceneSpec.EventLists))
            {
                AddButtonClick(line, objects);
            }
            foreach (string path in SceneSpec.MarkupViews)
            {
                AddChildViews(objects[path.TrimEnd('!')].GetComponent<MarkUX.View>(), path.EndsWith("!", StringComparison.Ordinal));
            }
            foreach (string line in SceneSpec.MarkupItems.Concat(SceneSpec.MarkupListItems))
            {
                BindItems(line, objects);
            }
            foreach (string line in SceneSpec.MarkupActions)
            {
                AddMarkupAction(line, objects);
            }

            foreach (GameObject root in roots.Where(r => !hidden.Contains(r)))
            {
                root.SetActive(true);
            }

            return roots;
        }

        /// <summary>Finds a built object by its spec path ("~/..." for the UI root).</summary>
        public static GameObject Find(string path)
        {
            return GameObject.Find("/" + Expand(path));
        }

        private static void SetInspectorFields(Dictionary<string, GameObject> objects, Dictionary<string, GameObject> prefabs)
        {
            // Prefab fields set in the inspector: "Inspector/<script>.<field>" goes to that field of the scene's script of
            // that name.
            foreach (KeyValuePair<string, GameObject> prefab in prefabs.Where(p => p.Key.StartsWith("Inspector/", StringComparison.Ordinal)))
            {
                string[] target = prefab.Key.Substring("Inspector/".Length).Split('.');
                Component script = objects[target[0]].GetComponent(ComponentType(target[0]));
                script.GetType().GetField(target[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(script, prefab.Value);
            }

            var init = objects["Init"].GetComponent<Init>();
            init.mainCamera = objects["Main Camera"].GetComponent<Camera>();
            // The world camera looks straight down on the ground.
            init.mainCamera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            init.uiCamera = objects[SceneSpec.UiRoot].GetComponent<Camera>();

            // The loading bar is a filled sprite (Init.SetLoading starts it half filled); the load screen fades with a
            // tween that is played only by Init.FadeLoadScreen.
            var bar = objects[Expand("~/Loading/Meter/Bar")].GetComponent<UISprite>();
            bar.type = UISprite.Type.Filled;
            bar.fillAmount = 0f;
            var fade = objects[Expand("~/Loading")].GetComponent<TweenAlpha>();
            fade.from = 1f;
            fade.to = 0f;
            fade.duration = 0.5f;
            fade.enabled = false;

            // The sprite collections the inspector lists (art assets; blank here): one a game object, "<id>_1", and the
            // named collections the buildings ask for (grid tiles, bars, obstacles).
            var collections = objects["SpriteCollections"].GetComponent<SpriteCollectionDictionary>();
            var keys = Enum.GetValues(typeof(Jalberel.Shared.Enums.GameObjectId)).Cast<object>().Select(v => Convert.ToInt32(v) + "_1").Concat(new[] { "t_1", "c_1", "bars", "farmbars", "obstacles" });
            foreach (string key in keys.Distinct())
            {
                var asset = new GameObject(key);
                Resources.Register("SpriteCollections/" + key, asset);
                collections.SpriteCollection[key] = asset.AddComponent<tk2dSpriteCollectionData>();
            }

            // The building template's upgrade overlay has its collection set in the inspector (the "<id>_upgrade_<n>"
            // sprites; blank here).
            objects["Container/BuildingContainer/Building/upgrade"].GetComponent<tk2dSprite>().Collection = new GameObject("upgrade").AddComponent<tk2dSpriteCollectionData>();

            foreach (string line in SceneSpec.PrefabFields)
            {
                string[] parts = line.Split('|', '=').Select(x => x.Trim()).ToArray();
                string[] target = parts[1].Split('.');
                Component script = prefabs[parts[0]].GetComponent(ComponentType(target[0]));
                FieldInfo field = script.GetType().GetField(target[1]);
                object value = parts[2] == "[]"
                    ? Array.CreateInstance(field.FieldType.GetElementType(), 0)
                    : (object)prefabs[parts[0]].transform.Find(parts[2]).GetComponent(field.FieldType);
                field.SetValue(script, value);
            }

            // Inspector fields of scene objects: "path|Script.field = value".
            foreach (string line in SceneSpec.SceneFields)
            {
                SetSceneField(line, objects, prefabs);
            }

            // The sprites SpriteManager's ExecuteInEdit lists (art assets; blank here): the rewards' currencies, the
            // civilian and the reward background, the exploration view's buttons and pins.
            var spriteList = objects["SpriteManager"].GetComponent<ExecuteInEdit>();
            foreach (string id in Enum.GetNames(typeof(Jalberel.Shared.Enums.Currency)).Concat(new[] { "Civilian", "reward_standard", "Gold Button Small", "ButtonGreen", "explore_regular", "explore_special", "explore_special2" }))
            {
                spriteList.SpriteIds.Add(id);
                spriteList.Sprites.Add(new Sprite { name = id });
            }
            // The achievements view's stars (AchievementPresentation.InitializeStars: achievements of 1, 3 or 5 tasks).
            foreach (string id in new[] { "mission_star_bg_1", "mission_star_1", "mission_star_bg_3", "mission_star_bg_5" }
                .Concat(Enumerable.Range(1, 3).Select(l => "mission_star_3_" + l)).Concat(Enumerable.Range(1, 5).Select(l => "mission_star_5_" + l)))
            {
                spriteList.SpriteIds.Add(id);
                spriteList.Sprites.Add(new Sprite { name = id });
            }
            // The base popup's: the resource tiles' small currency icons and the troops by their numeric object ids (e.g. "80").
            foreach (string id in new[] { "Mutagen_Small", "Food_Small", "Money_Small" }.Concat(Enum.GetValues(typeof(Jalberel.Shared.Enums.GameObjectId)).Cast<object>().Select(v => Convert.ToInt32(v).ToString(System.Globalization.CultureInfo.InvariantCulture))))
            {
                spriteList.SpriteIds.Add(id);
                spriteList.Sprites.Add(new Sprite { name = id });
            }

            // The clips the Audio object's ExecuteInEdit lists (audio assets; blank here: a minute of silence each).
            var audioList = objects["Audio"].GetComponent<ExecuteInEdit>();
            foreach (string id in SceneSpec.AudioClips)
            {
                audioList.AudioClipIds.Add(id);
                audioList.AudioClips.Add(new AudioClip { name = id, length = 60f });
            }

            // The sprite atlases the inspector lists in AtlasDictionary (art assets; blank here).
            var atlases = objects["AtlasDictionary"].GetComponent<AtlasDictionary>();
            foreach (string name in SceneSpec.Atlases)
            {
                var asset = new GameObject(name);
                Resources.Register("Atlases/" + name, asset);
                atlases.SpriteAtlas[name] = asset.AddComponent<UIAtlas>();
            }

            // ViewManager's view fields point at the views of the same names.
            var viewManager = objects["MarkUX/ViewManager"].GetComponent<ViewManager>();
            foreach (FieldInfo field in typeof(ViewManager).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!typeof(MarkUX.View).IsAssignableFrom(field.FieldType)) continue;
                GameObject view = objects.Where(p => p.Key.StartsWith("MarkUX/ViewManager/", StringComparison.Ordinal) && p.Value.name == field.Name).Select(p => p.Value).FirstOrDefault();
                if (view != null) field.SetValue(viewManager, view.GetComponent(field.FieldType));
            }
        }

        private static void SetSceneField(string line, Dictionary<string, GameObject> objects, Dictionary<string, GameObject> prefabs)
        {
            int bar = line.IndexOf('|');
            int eq = line.IndexOf('=');
            string path = Expand(line.Substring(0, bar).Trim());
            string[] target = line.Substring(bar + 1, eq - bar - 1).Trim().Split('.');
            string value = line.Substring(eq + 1).Trim();
            // A path under a registered prefab ("Prefabs/BaseIcon/Icon") sets the value in the prefab.
            string prefab = objects.ContainsKey(path) ? null : prefabs.Keys.FirstOrDefault(k => path.StartsWith(k + "/", StringComparison.Ordinal));
            GameObject owner = prefab == null ? objects[path] : prefabs[prefab].transform.Find(path.Substring(prefab.Length + 1)).gameObject;
            Component script = owner.GetComponent(ComponentType(target[0]));
            FieldInfo field = script.GetType().GetField(target[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            // An engine or asset component's serialized value may be a property (TextMeshPro.text).
            PropertyInfo property = field == null ? script.GetType().GetProperty(target[1]) : null;
            Type type = field != null ? field.FieldType : property.PropertyType;
            object result;
            if (value.StartsWith("[", StringComparison.Ordinal))
            {
                string[] items = value.Trim('[', ']').Split(';').Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                Array array = Array.CreateInstance(element, items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    array.SetValue(element.IsPrimitive || element == typeof(string) ? Convert.ChangeType(items[i], element, System.Globalization.CultureInfo.InvariantCulture) : Reference(items[i], element, objects, prefabs), i);
                }
                if (type.IsArray)
                {
                    result = array;
                }
                else
                {
                    var list = (System.Collections.IList)Activator.CreateInstance(type);
                    foreach (object item in array) list.Add(item);
                    result = list;
                }
            }
            else if (type == typeof(Vector3))
            {
                float[] xyz = value.Trim('(', ')').Split(',').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                result = new Vector3(xyz[0], xyz[1], xyz[2]);
            }
            else if (type == typeof(LayerMask))
            {
                result = (LayerMask)int.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (type == typeof(Color))
            {
                float[] rgba = value.Split(' ').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                result = new Color(rgba[0], rgba[1], rgba[2], rgba[3]);
            }
            else if (type == typeof(Sprite))
            {
                // "sprite:name": a sprite asset (blank here).
                result = new Sprite { name = value.Substring("sprite:".Length) };
            }
            else if (type.IsPrimitive || type == typeof(string))
            {
                result = Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                result = Reference(value, type, objects, prefabs);
            }

            if (field != null) field.SetValue(script, result);
            else property.SetValue(script, result);
        }

        /// <summary>A scene object ("path") or a registered prefab ("prefab:path"), or its component of the type.</summary>
        private static object Reference(string value, Type type, Dictionary<string, GameObject> objects, Dictionary<string, GameObject> prefabs)
        {
            GameObject go = value.StartsWith("prefab:", StringComparison.Ordinal) ? prefabs[value.Substring("prefab:".Length)] : objects[Expand(value)];
            return type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform : (object)go.GetComponent(type);
        }

        /// <summary>
        /// As Unity's serializer loads a scene or prefab, a script's serialized field of a [Serializable] class (an
        /// NGUI EventDelegate, ...) holds an instance, never null.
        /// </summary>
        private static void FillSerializedObjects(GameObject go)
        {
            foreach (MonoBehaviour script in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    Type type = field.FieldType;
                    if (type.IsClass && type.IsSerializable && !type.IsArray && !type.IsGenericType && type != typeof(string)
                        && !typeof(UnityEngine.Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
                        && type.GetConstructor(Type.EmptyTypes) != null && field.GetValue(script) == null)
                    {
                        field.SetValue(script, Activator.CreateInstance(type));
                    }
                }
            }
        }

        private static void AddChildViews(MarkUX.View view, bool hidden)
        {
            foreach (FieldInfo field in view.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!typeof(MarkUX.View).IsAssignableFrom(field.FieldType) || field.GetValue(view) != null) continue;
                // A child the scene already holds under the field's name (with its own markup children) is that view.
                Transform existing = view.transform.Find(field.Name);
                var child = existing != null ? existing.gameObject : new GameObject(field.Name);
                child.transform.SetParent(view.transform);
                var childView = (MarkUX.View)(child.GetComponent(field.FieldType) ?? child.AddComponent(field.FieldType));
                childView.Id = field.Name;
                if (hidden)
                {
                    childView.Enabled = false;
                    child.SetActive(false);
                }
                field.SetValue(view, childView);
            }
        }

        /// <summary>The list is a field of the view, or the view's child of that name; it makes its item views again each time the field changes.</summary>
        private static void BindItems(string line, Dictionary<string, GameObject> objects)
        {
            string[] parts = line.Split('|', '=').Select(p => p.Trim()).ToArray();
            MarkUX.View view = objects[parts[0]].GetComponent<MarkUX.View>();
            FieldInfo listField = view.GetType().GetField(parts[1]);
            var list = listField != null ? (MarkUX.Views.List)listField.GetValue(view) : objects[parts[0] + "/" + parts[1]].GetComponent<MarkUX.Views.List>();
            FieldInfo items = view.GetType().GetField(parts[2]);
            list.Items = new BoundItems(() => (IEnumerable)items.GetValue(view));
            view.AddBinding(parts[2], list.UpdateItems);
        }

        /// <summary>"view path|Component.Action = Method": the action runs the method of the view the markup belongs to.</summary>
        private static void AddMarkupAction(string line, Dictionary<string, GameObject> objects)
        {
            string[] parts = line.Split('|', '=').Select(p => p.Trim()).ToArray();
            int dot = parts[1].LastIndexOf('.');
            Component view = objects[parts[0]].GetComponent(ComponentType(parts[1].Substring(0, dot)));
            ((MarkUX.ViewAction)view.GetType().GetField(parts[1].Substring(dot + 1)).GetValue(view)).AddHandler(parts[2]);
        }

        /// <summary>A list's Items as its binding shows them: the view's list as it is when read.</summary>
        private sealed class BoundItems : IReadOnlyList<object>
        {
            private readonly Func<IEnumerable> _items;

            public BoundItems(Func<IEnumerable> items)
            {
                _items = items;
            }

            private List<object> Current => _items().Cast<object>().ToList();

            public object this[int index] => Current[index];

            public int Count => Current.Count;

            public IEnumerator<object> GetEnumerator() => Current.GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }

        /// <summary>
        /// "button path = target path|Script.Method" adds to the button's UIButton.onClick (the UIButton is added where
        /// missing); "path|Component.list = target path|Script.Method" adds to that event list of the component.
        /// </summary>
        private static void AddButtonClick(string line, Dictionary<string, GameObject> objects)
        {
            string[] sides = line.Split('=').Select(p => p.Trim()).ToArray();
            string[] source = sides[0].Split('|');
            string[] parts = sides[1].Split('|');
            string[] method = parts[1].Split('.');
            GameObject button = objects[Expand(source[0])];
            GameObject target = objects[Expand(parts[0])];
            Type type = ComponentType(method[0]);
            Component script = target.GetComponent(type) ?? target.AddComponent(type);
            var call = new EventDelegate((MonoBehaviour)script, method[1]);
            if (source.Length == 1)
            {
                (button.GetComponent<UIButton>() ?? button.AddComponent<UIButton>()).onClick.Add(call);
                return;
            }
            string[] list = source[1].Split('.');
            Component owner = button.GetComponent(ComponentType(list[0]));
            ((List<EventDelegate>)owner.GetType().GetField(list[1]).GetValue(owner)).Add(call);
        }

        private static Dictionary<string, GameObject> RegisterPrefabs()
        {
            var prefabs = new Dictionary<string, GameObject>();
            foreach (string line in SceneSpec.Prefabs)
            {
                int colon = line.IndexOf(':');
                string path = colon < 0 ? line : line.Substring(0, colon).Trim();
                string[] parts = path.Split('|');
                // "!": the prefab is saved inactive (a pooled effect, activated when played).
                bool inactive = parts[0].EndsWith("!", StringComparison.Ordinal);
                if (inactive) parts[0] = parts[0].TrimEnd('!');
                if (!prefabs.TryGetValue(parts[0], out GameObject prefab))
                {
                    // Registered first, so it is a prefab asset (never awake) before anything is added to it.
                    prefab = new GameObject(parts[0].Substring(parts[0].LastIndexOf('/') + 1));
                    Resources.Register(parts[0], prefab);
                    prefabs[parts[0]] = prefab;
                }

                if (inactive) prefab.SetActive(false);

                // "#tag" and "@layer" after the child path: the child's tag and layer number.
                int at = parts.Length > 1 ? parts[1].IndexOf('@') : -1;
                int childLayer = at < 0 ? -1 : int.Parse(parts[1].Substring(at + 1), System.Globalization.CultureInfo.InvariantCulture);
                if (at >= 0) parts[1] = parts[1].Substring(0, at);
                int hash = parts.Length > 1 ? parts[1].IndexOf('#') : -1;
                string childTag = hash < 0 ? null : parts[1].Substring(hash + 1);
                if (hash >= 0) parts[1] = parts[1].Substring(0, hash);

                var inPrefab = new Dictionary<string, GameObject> { { "", prefab } };
                GameObject target = prefab;
                if (parts.Length > 1)
                {
                    foreach (string name in parts[1].Split('/'))
                    {
                        Transform child = target.transform.Find(name);
                        if (child == null)
                        {
                            child = new GameObject(name).transform;
                            child.SetParent(target.transform, false);
                        }

                        target = child.gameObject;
                    }
                }
                if (childTag != null) target.tag = childTag;
                if (childLayer >= 0) target.layer = childLayer;

                if (colon >= 0)
                {
                    foreach (string name in line.Substring(colon + 1).Split(',').Select(c => c.Trim()).Where(c => c.Length > 0))
                    {
                        target.AddComponent(ComponentType(name));
                    }
                }
            }

            return prefabs;
        }

        private static void Add(string line, List<GameObject> roots, Dictionary<string, GameObject> objects, HashSet<GameObject> hidden)
        {
            string path = line;
            string[] components = new string[0];
            int colon = line.IndexOf(':');
            if (colon >= 0)
            {
                path = line.Substring(0, colon).Trim();
                components = line.Substring(colon + 1).Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
            }

            string tag = null;
            int hash = path.IndexOf('#');
            if (hash >= 0)
            {
                tag = path.Substring(hash + 1);
                path = path.Substring(0, hash);
            }

            bool inactive = path.EndsWith("!", StringComparison.Ordinal);
            if (inactive) path = path.Substring(0, path.Length - 1);

            GameObject go = Ensure(Expand(path), roots, objects);
            if (tag != null) go.tag = tag;
            if (inactive)
            {
                go.SetActive(false);
                hidden.Add(go);
            }
            foreach (string name in components)
            {
                Type type = ComponentType(name);
                if (type == typeof(Camera) || go.GetComponent(type) == null) go.AddComponent(type);
            }
        }

        private static GameObject Ensure(string path, List<GameObject> roots, Dictionary<string, GameObject> objects)
        {
            if (objects.TryGetValue(path, out GameObject existing)) return existing;
            int slash = path.LastIndexOf('/');
            GameObject go = new GameObject(path.Substring(slash + 1));
            if (slash < 0)
            {
                go.SetActive(false);
                roots.Add(go);
            }
            else
            {
                go.transform.SetParent(Ensure(path.Substring(0, slash), roots, objects).transform, false);
            }

            objects[path] = go;
            return go;
        }

        private static string Expand(string path)
        {
            return path.StartsWith("~", StringComparison.Ordinal) ? SceneSpec.UiRoot + path.Substring(1) : path;
        }

        private static readonly Dictionary<string, Type> TypeCache = new Dictionary<string, Type>();

        private static Type ComponentType(string name)
        {
            if (TypeCache.TryGetValue(name, out Type cached)) return cached;
            Type[] found = ComponentAssemblies
                .SelectMany(a => a.GetTypes())
                .Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && (t.Name == name || t.FullName == name))
                .ToArray();
            // A full name picks that type among the same short names (the game's global "Button").
            if (found.Length > 1 && found.Count(t => t.FullName == name) == 1) found = found.Where(t => t.FullName == name).ToArray();
            if (found.Length != 1)
            {
                throw new InvalidOperationException("Component '" + name + "': " + (found.Length == 0 ? "no such type" : "ambiguous: " + string.Join(", ", found.Select(t => t.FullName))));
            }

            TypeCache[name] = found[0];
            return found[0];
        }
    }
}
