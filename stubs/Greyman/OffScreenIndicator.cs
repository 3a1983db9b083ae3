// Stand-in for Greyman's Off Screen Indicator package: it only keeps the list of tracked targets;
// drawing the arrows is the renderer's part and is not done here.
using System.Collections.Generic;
using UnityEngine;

namespace Greyman
{
    public class OffScreenIndicator : MonoBehaviour
    {
        public static OffScreenIndicator instance;
        public List<Transform> targets = new List<Transform>();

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
        }

        public void RemoveIndicator(Transform target)
        {
            targets.Remove(target);
        }
    }
}
