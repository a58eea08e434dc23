/*
 * A tutorial page that stores the chosen graphic profile and moves the new-user scene to its next
 * state.
 */
using UnityEngine;

namespace RogueAgents.Tutorial
{
    public class GraphicPage : Page
    {
        public GraphicPage() : base()
        { }

        public void SetGrahicProfile(int profile)
        {
            UserManager.Instance.SetGraphicProfile(profile);
            NewUserSceneControl.Instance.NextState();
        }
    }
}
