// Stand-in for the CurvedUI plug-in: the settings component the pages look up; nothing is drawn curved.
using System.Collections.Generic;
using UnityEngine;

namespace CurvedUI
{
    public class CurvedUISettings : MonoBehaviour
    {
        public enum CurvedUIShape
        {
            CYLINDER = 0,
            RING = 1,
            SPHERE = 2,
            CYLINDER_VERTICAL = 3
        }

        public CurvedUIShape Shape { get; set; }
        public int Angle { get; set; } = 90;

        /// <summary>The real plug-in adds its vertex effect to new children; there is no mesh here.</summary>
        public void AddEffectToChildren()
        {
        }
    }

    public class CurvedUIRaycaster : UnityEngine.UI.GraphicRaycaster
    {
        public List<GameObject> GetObjectsUnderPointer()
        {
            return new List<GameObject>();
        }
    }
}
