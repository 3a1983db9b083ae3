// Stand-in for Greyman's Off Screen Indicator package: it only keeps the list of tracked targets
// and their indicator ids; drawing the arrows is the renderer's part and is not done here.
using System.Collections.Generic;
using UnityEngine;

namespace Greyman
{
    public class OffScreenIndicator : MonoBehaviour
    {
        public static OffScreenIndicator instance;
        public List<Transform> targets = new List<Transform>();
        public List<int> ids = new List<int>();

        void Awake()
        {
            instance = this;
        }

        public void AddIndicator(Transform target, int indicatorID)
        {
            if (targets.Contains(target))
            {
                return;
            }
            targets.Add(target);
            ids.Add(indicatorID);
        }

        public void RemoveIndicator(Transform target)
        {
            int index = targets.IndexOf(target);
            if (index < 0)
            {
                return;
            }
            targets.RemoveAt(index);
            ids.RemoveAt(index);
        }
    }
}
