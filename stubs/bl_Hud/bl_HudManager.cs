// Stand-in for the bl_ HUD marker asset: bl_HudManager keeps the markers (bl_HudInfo) created for
// targets and its settings; nothing is drawn here.
using System;
using System.Collections.Generic;
using UnityEngine;

public class bl_HudManager : MonoBehaviour
{
    static bl_HudManager s_Instance;

    static bl_HudManager()
    {
        EngineLoop.OnReset += () => s_Instance = null;
    }

    /// <summary>The scene's manager (null when the scene has none).</summary>
    public static bl_HudManager instance
    {
        get
        {
            if (!s_Instance) s_Instance = FindObjectOfType<bl_HudManager>();
            return s_Instance;
        }
    }

    public bool showHUD = true;
    public float OffScreenIconSize = 50;
    /// <summary>The markers created and not yet removed.</summary>
    public List<bl_HudInfo> Huds = new List<bl_HudInfo>();
    public Transform LocalPlayer { get; private set; }

    void Awake()
    {
        s_Instance = this;
    }

    public void CreateHud(bl_HudInfo info) => Huds.Add(info);

    public void RemoveHud(bl_HudInfo info) => Huds.Remove(info);

    public void SetLocalPlayer(Transform player) => LocalPlayer = player;
}

/// <summary>One HUD marker: its target, icon, colour, size and off-screen arrow.</summary>
[Serializable]
public class bl_HudInfo
{
    public Transform m_Target;
    public Texture2D m_Icon;
    public Color m_Color = Color.white;
    public float m_MaxSize = 50;
    public bool ShowDistance = true;
    public m_Arrow Arrow = new m_Arrow();

    [Serializable]
    public class m_Arrow
    {
        public Texture2D ArrowIcon;
        public float ArrowSize = 50;
    }
}
