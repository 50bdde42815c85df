// Stand-in for the SteamVR input plugin (Valve.VR): the boolean action the pause menu listens to,
// whose state a host sets as the headset's controller would, and the scale helper.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Valve.VR
{
    public enum SteamVR_Input_Sources
    {
        Any,
        LeftHand,
        RightHand,
    }

    /// <summary>
    /// An input action.
    /// </summary>
    public class SteamVR_Action_In
    {
    }

    /// <summary>
    /// A button action, such as the trigger, per hand.
    /// </summary>
    public class SteamVR_Action_Boolean : SteamVR_Action_In
    {
        private readonly List<KeyValuePair<Action<SteamVR_Action_In>, SteamVR_Input_Sources>> listeners =
            new List<KeyValuePair<Action<SteamVR_Action_In>, SteamVR_Input_Sources>>();
        private readonly HashSet<SteamVR_Input_Sources> pressed = new HashSet<SteamVR_Input_Sources>();

        public void AddOnChangeListener(Action<SteamVR_Action_In> action, SteamVR_Input_Sources inputSource)
        {
            listeners.Add(new KeyValuePair<Action<SteamVR_Action_In>, SteamVR_Input_Sources>(action, inputSource));
        }

        public void RemoveOnChangeListener(Action<SteamVR_Action_In> action, SteamVR_Input_Sources inputSource)
        {
            int index = listeners.FindIndex(l => l.Key == action && l.Value == inputSource);
            if (index >= 0)
            {
                listeners.RemoveAt(index);
            }
        }

        /// <summary>
        /// True when the last change of this hand's button was to pressed; with no frames of its own,
        /// the press lasts until the button is let go.
        /// </summary>
        public bool GetStateDown(SteamVR_Input_Sources inputSource)
        {
            return pressed.Contains(inputSource);
        }

        /// <summary>
        /// The host's part: the controller's button is pressed or let go; a change tells the hand's listeners.
        /// </summary>
        public void SetState(SteamVR_Input_Sources inputSource, bool down)
        {
            if (pressed.Contains(inputSource) == down)
            {
                return;
            }
            if (down)
            {
                pressed.Add(inputSource);
            }
            else
            {
                pressed.Remove(inputSource);
            }
            foreach (KeyValuePair<Action<SteamVR_Action_In>, SteamVR_Input_Sources> listener in listeners.ToArray())
            {
                if (listener.Value == inputSource || listener.Value == SteamVR_Input_Sources.Any)
                {
                    listener.Key(this);
                }
            }
        }
    }

    /// <summary>
    /// Helpers of the plugin.
    /// </summary>
    public static class SteamVR_Utils
    {
        public static float GetLossyScale(Transform transform)
        {
            return transform.lossyScale.x;
        }
    }
}
