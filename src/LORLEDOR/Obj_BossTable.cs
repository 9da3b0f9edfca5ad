using UnityEngine;
using LumenWorks.Framework.IO.Csv;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.UI;
using Multiverse.LORLEDOR.Map;
using DG.Tweening;
namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// Boss关，可破坏桌子
    /// </summary>
    public class Obj_BossTable : Obj_Base_Decorator_Breakable
    {
    }
}
