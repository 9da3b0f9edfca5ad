using LumenWorks.Framework.IO.Csv;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// Plain scene object with no behaviour beyond LORLEDOR_Object.
    /// </summary>
    public class Obj_Billboard : LORLEDOR_Object
    {

    }

}
