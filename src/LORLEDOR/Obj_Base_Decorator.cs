using LumenWorks.Framework.IO.Csv;
using UnityEngine;
using UnityEngine.UI;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// A plain prop that adds nothing beyond LORLEDOR_Object.
    /// </summary>
    public class Obj_Base_Decorator : LORLEDOR_Object
    {
        public Obj_Base_Decorator()
        {

        }
    }
}
