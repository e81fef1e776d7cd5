/*
 * Build wipes the previous run's scene and static fields, then makes one inactive root per listed
 * script, a player child per PLAYER_TYPE under PlayerInterface, and an inactive child per
 * StateProcess subclass under Process. Fill then walks every root and gives each empty public
 * reference field a blank object, Nest moves the blanks named in panels under their panel, and a
 * few fields get the values the scripts look for. Only then are the roots activated, so every
 * Awake sees a finished scene; one frame runs Start and the main menu state is set. Each call
 * replaces the whole scene.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in code, as Unity loads it from a scene file: one object per script the game
/// needs, one per screen (inactive until Process opens it), and a blank child for every reference field
/// left empty, as a scene's serialized references are.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// Order matters: each type becomes a root in this order, so Find, Fill and the final
    /// activation, with its Awake calls, all visit them in the order listed.
    /// </summary>
    static readonly Type[] scripts =
    {
        typeof(Game), typeof(UnityInterface), typeof(GameFlowService), typeof(IAPInterface), typeof(PlayerInterface),
        typeof(Data), typeof(ScoreInterface), typeof(InputInterface), typeof(GoogleCloudInterface),
        typeof(UnityAdsInterface), typeof(GoogleAnalytics), typeof(AuthenticateInterface), typeof(NativeInterface),
        typeof(AudioInterface), typeof(YoutubeInterface), typeof(ExperimentsService), typeof(Process)
    };

    public static void Build()
    {
        // Runs before anything is made, so on the first build the static snapshot is taken before
        // any of this scene's scripts have run.
        ResetStatics();
        // Drops the last scene's objects, coroutines and pending destroys and sets the clock to
        // zero, so Roots and Find see only what this build makes.
        PlayerLoop.Clear();

        foreach (Type script in scripts)
        {
            GameObject go = new GameObject(script.Name);
            // Inactive while the scene is put together: AddComponent on an active object calls
            // Awake at once, before the other scripts and Fill's blanks exist.
            go.SetActive(false);
            go.AddComponent(script);
        }

        Transform players = Find(typeof(PlayerInterface)).transform;
        // Walks the enum from STICKMAN to DINO3D inclusive, one player per value, each named after
        // its value, with a sprite of that name.
        for (PLAYER_TYPE type = PLAYER_TYPE.STICKMAN; type <= PLAYER_TYPE.DINO3D; type++)
        {
            PlayerControlMario player = Child(players, type.ToString(), true).AddComponent<PlayerControlMario>();
            player.type = type;
            player.icon = new Sprite { name = type.ToString() };
        }

        Transform screens = Find(typeof(Process)).transform;
        // Every subclass of StateProcess in that assembly, the empty screens included, gets an
        // inactive child named after its type, so Find can reach it while closed.
        foreach (Type type in typeof(StateProcess).Assembly.GetTypes())
        {
            if (type.IsSubclassOf(typeof(StateProcess)))
                Child(screens, type.Name, false).AddComponent(type);
        }

        // Must come after every script is added and before Nest, which reads the panel fields that
        // Fill sets.
        foreach (GameObject root in PlayerLoop.Roots())
            Fill(root);

        foreach (string panel in panels)
            Nest(panel.Split(' '));

        // What the scripts look for inside the scene's objects.
        StateVictory victory = (StateVictory)Find(typeof(StateVictory));
        // When gameObject_heart was empty, it is Fill's inactive blank; the likes and heart
        // children added under it are active.
        Child(victory.gameObject_heart.transform, "likes", true).AddComponent<Text>();
        Child(victory.gameObject_heart.transform, "heart", true).AddComponent<Image>();
        GameFlowService flow = (GameFlowService)Find(typeof(GameFlowService));
        flow.closeSwitch = -200;
        flow.openSwitch = 0;
        // With closeSwitch set first, the dialog starts at (0, -200); dialog_Notif, if it was
        // empty, holds a blank child's transform, which every GameObject here creates as a
        // RectTransform.
        flow.dialog_Notif.anchoredPosition = new Vector2(0, flow.closeSwitch);
        // The help video starts locked, until a rewarded video is watched.
        ((YoutubeInterface)Find(typeof(YoutubeInterface))).lockedIcon.SetActive(true);

        // Activating a root sends Awake through its active subtree, root by root in the scripts
        // order; the screens stay closed, so their Awake waits until they are activated.
        foreach (GameObject root in PlayerLoop.Roots())
            root.SetActive(true);
        // One frame runs Start on every active behaviour, plus any FixedUpdate steps it covers,
        // before the first state is set.
        PlayerLoop.RunFrame(Host.FRAME);
        Process.SetState<StateMainMenu>();
    }

    /// <summary>
    /// Static fields with their values at the first build; for a collection only its type is used
    /// later, to make a fresh one.
    /// </summary>
    static Dictionary<FieldInfo, object> initialStatics;

    /// <summary>
    /// Unity starts the game's scripts with their static fields as first set, as on a new start of the game:
    /// they are read at the first build and set back at each build after it.
    /// </summary>
    static void ResetStatics()
    {
        if (initialStatics == null)
        {
            initialStatics = new Dictionary<FieldInfo, object>();
            foreach (Type type in typeof(Game).Assembly.GetTypes())
            {
                // Types in a namespace, such as the UnityEngine ones, are left alone; open generic
                // types are skipped because their static fields can't be read through reflection.
                if (type.Namespace != null || type.ContainsGenericParameters)
                    continue;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Constants and readonly fields are not recorded; only fields the game can
                    // reassign are set back.
                    if (!field.IsLiteral && !field.IsInitOnly)
                        initialStatics[field] = field.GetValue(null);
                }
            }
        }
        foreach (KeyValuePair<FieldInfo, object> pair in initialStatics)
            pair.Key.SetValue(null, pair.Value is ICollection ? Activator.CreateInstance(pair.Value.GetType()) : pair.Value);
    }

    /// <summary>
    /// The scene's component of that type, on an active object or not.
    /// </summary>
    public static Component Find(Type type)
    {
        // Searches roots in creation order, each depth-first, inactive objects included; the first
        // match wins, and null comes back when nothing holds the type.
        foreach (GameObject root in PlayerLoop.Roots())
        {
            Component found = root.GetComponentInChildren(type, true);
            if (found != null)
                return found;
        }
        return null;
    }

    static GameObject Child(Transform parent, string name, bool active)
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        go.transform.SetParent(parent);
        return go;
    }

    /// <summary>
    /// The panels and what they hold: a panel's field, then the fields of the same script inside it.
    /// </summary>
    static readonly string[] panels =
    {
        "unlock_dialog unlock_title unlock_icon unlock_price unlock_tips",
        "unlock_dialogSeason unlock_titleSeason unlock_iconSeason unlock_priceSeason unlock_timeSeason unlock_dontWaitSeason unlock_imageDontWaitSeason unlock_buttonOKSeason unlock_clockImageSeason",
        "unlockAuto_dialog unlockAuto_skip unlockAuto_title unlockAuto_desc",
        "dialog_WellDone text_WellDone1 text_WellDone2 text_WellDoneTitle",
        "gameObject_rank gameObject_diamonds textDiamonds imageRank imageLevelBar textRankName textRankSeason",
        "gameobjectDiamondsPreProd textDiamondsPreProd",
        "gameObject_PurchaseDialog text_TitleFullVersion text_PriceFullVersion text_TitleDiamonds_10 text_PriceDiamonds_10 text_TitleDiamonds_40 text_PriceDiamonds_40 text_TitleDiamonds_100 text_PriceDiamonds_100 text_TitleDiamonds_200 text_PriceDiamonds_200 gameObject_Diamonds_10 gameObject_Video gameObject_FullVersion gameObject_Restore gameObject_PromoIcon",
        "gameObject_PromoDialog text_PromoDesc text_PromoDescLimit text_PromoIcon text_PromoPrice text_PromoNo gameObject_PromoRestore",
        "gameObject_ParentsDialog text_result text_parentsExpr text_parentsTitle",
        "gameObject_Thumbnail rawImage_levelThumb text_Title text_Author",
        "gameObject_dialogSelectDifficulty text_Easy text_Medium text_Hard text_Unplayable",
        "gameObject_dialogRejectValidation text_rejectionExp text_rejectionQuestion",
        "gameObject_dialogSelectRejectReason reasonList",
        "gameObject_dialogFirst text_FirstDialog",
        "gameObject_dialogNoAdvert text_PriceFullVersion text_FullVersion text_RemoveAdvert buttonFullVersion buttonDiamonds",
        "gameObject_ratingStars imageRate"
    };

    /// <summary>
    /// For each of the four scripts that declares the panel field, moves the object of every other
    /// listed field, or of each element of an array field, under the panel's object:
    /// "gameObject_ratingStars imageRate" moves imageRate0 to imageRate2 under it.
    /// </summary>
    static void Nest(string[] fields)
    {
        foreach (Type script in new[] { typeof(GameFlowService), typeof(IAPInterface), typeof(StateUnratedLevel), typeof(StateVictory) })
        {
            FieldInfo panel = script.GetField(fields[0]);
            if (panel == null)
                continue;
            Component c = Find(script);
            // The panel field must already hold an object, which Fill ensures when it was empty.
            Transform parent = ((GameObject)panel.GetValue(c)).transform;
            foreach (string name in fields.Skip(1))
            {
                object value = script.GetField(name).GetValue(c);
                // A single value is wrapped in a one-element array so both shapes share the loop;
                // a component moves its whole object.
                foreach (object part in value as Array ?? new[] { value })
                    (part is GameObject ? ((GameObject)part).transform : ((Component)part).transform).SetParent(parent);
            }
        }
    }

    /// <summary>
    /// Fills only components whose type has no namespace, the game's scripts, then recurses;
    /// childCount is read on each pass, so blanks just added to this object are visited too.
    /// </summary>
    static void Fill(GameObject go)
    {
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c.GetType().Namespace == null)
                Fill(c);
        }
        for (int i = 0; i < go.transform.childCount; i++)
            Fill(go.transform.GetChild(i).gameObject);
    }

    static void Fill(Component c)
    {
        foreach (FieldInfo field in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType;
            if (type.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(type.GetElementType()))
            {
                // An empty array field gets the length Length gives its name; an existing array
                // keeps its length and only its empty slots are filled.
                Array array = (Array)field.GetValue(c) ?? Array.CreateInstance(type.GetElementType(), Length(field.Name));
                for (int i = 0; i < array.Length; i++)
                {
                    // The UnityEngine.Object comparison counts a destroyed object as empty too;
                    // slots are named field plus index, as imageRate0, imageRate1, imageRate2.
                    if (array.GetValue(i) as UnityEngine.Object == null)
                        array.SetValue(Blank(c, field.Name + i, type.GetElementType()), i);
                }
                field.SetValue(c, array);
            }
            else if (typeof(UnityEngine.Object).IsAssignableFrom(type) && field.GetValue(c) as UnityEngine.Object == null)
            {
                field.SetValue(c, Blank(c, field.Name, type));
            }
        }
    }

    /// <summary>
    /// Three for imageRate, one per enum value for reasonList and backscreenList, otherwise one.
    /// </summary>
    static int Length(string field)
    {
        switch (field)
        {
            case "imageRate":
                return 3;
            case "reasonList":
                return Enum.GetValues(typeof(PW_Level.REJECT_REASON)).Length;
            case "backscreenList":
                return Enum.GetValues(typeof(PW_Page.BACKSCREEN_TYPE)).Length;
            default:
                return 1;
        }
    }

    /// <summary>
    /// A blank sprite, or a child named after the field: a closed panel for a GameObject, else an object
    /// holding the component (a button with its label).
    /// </summary>
    static UnityEngine.Object Blank(Component owner, string name, Type type)
    {
        // A sprite gets no object in the scene.
        if (type == typeof(Sprite))
            return new Sprite { name = name };
        // Only a GameObject field's blank starts inactive: a Text field gets an active child, a
        // GameObject field a closed one.
        GameObject child = Child(owner.transform, name, type != typeof(GameObject));
        if (type == typeof(GameObject))
            return child;
        // A Transform field, or one of a subtype, takes the child's own transform instead of a
        // second component.
        if (typeof(Transform).IsAssignableFrom(type))
            return child.transform;
        // The label child with its Text exists before the Button component is added.
        if (type == typeof(Button))
            Child(child.transform, "label", true).AddComponent<Text>();
        return child.AddComponent(type);
    }
}
