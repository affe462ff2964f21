// Stand-in for the LightningBolt asset's script (DigitalRuby.LightningBolt): keeps the two ends it is drawn between.
using UnityEngine;

namespace DigitalRuby.LightningBolt
{
    public class LightningBoltScript : MonoBehaviour
    {
        public GameObject StartObject;
        public GameObject EndObject;
    }
}
