/*
 * Creates map objects from prefabs looked up by string key, and answers questions about what lies
 * under a map position. Prefabs come from two serialized dictionaries, and for static and dynamic
 * spawns also from WeaponManager's weapon dictionary. New instances go under the background,
 * static or dynamic layer transform, under this manager, or at the scene root. Queries cast rays
 * straight down from 100 units above a point, or walk the per-cell chains in
 * m_backgroundObjectInfoArray. InitSceneObjectInfo has to run before CheckIsEarthByPosition,
 * GetTaskObject_Traversal or RemoveStaticObject, because it creates the array and both object
 * lists they read; it does not set m_mapWidth or m_mapHeight.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using Multiverse.LORLEDOR.Map;
namespace Multiverse.LORLEDOR {
   /// <summary>
   /// Derives from MonoSingleton&lt;ObjectManager&gt;; the layer transforms and both prefab
   /// dictionaries are serialized fields, so their values come from the scene, not from code here.
   /// </summary>
   public class ObjectManager:MonoSingleton<ObjectManager>
    {
        public float                                m_throwForce;//投掷的力度，用于投掷物品，比如日记本
        public GameObject                           m_throwDestiny;
        public GameObject                       m_alarmArea;
        public PhysicMaterial m_dropItemPhysicMaterial;                     //掉落物的材质设定
        public GameObject m_dropCollider;
        /// <summary>
        /// Parent for instances from GenerateBackgroundObjectAndGet and GenerateRecordObjectAndGet,
        /// and for objects moved with LayerLevel.BackgroundLayer.
        /// </summary>
        public Transform                            m_backGroundLayer;
        /// <summary>
        /// Parent for instances from both GenerateStaticObjectAndGet overloads and for objects
        /// moved with LayerLevel.StaticLayer.
        /// </summary>
        public Transform                            m_staticLayer;
        /// <summary>
        /// Parent for instances from GenerateDynamicObjectAndGet and for objects moved with
        /// LayerLevel.DynamicLayer.
        /// </summary>
        public Transform                            m_dynamicLayer;
        public Transform                            m_mapBackgroundLayer_Ground;//升级修复bug。把地面和地图上其他物体层分开，用于最后检测范围，不然会把地面含在内层
        //如果有多种prefab的话用特定的物体去区分应该会有帮助
        [SerializeField]
        public  MyDictionary                        m_objectPrefabDictionary;
        [SerializeField]
        public MyDictionary                         m_scenePrefabDictionary;
        [HideInInspector]
        public  BackgroundObjectInfo[,]             m_backgroundObjectInfoArray;
        [HideInInspector]
        public  List<LORLEDOR_Object>                    m_staticObjectList;
        [HideInInspector]
        public  List<LORLEDOR_Object>                    m_dynamicObjectList;
        [HideInInspector]
        public int                                  m_mapWidth;
        [HideInInspector]
        public int                                  m_mapHeight;

        /// <summary>
        /// A plain get/set over m_dynamicObjectList with no copy; InitSceneObjectInfo assigns
        /// through it, while GetTaskObject_Traversal reads the field directly.
        /// </summary>
        public  List<LORLEDOR_Object>                    DynamicObjectList {
            set {
                m_dynamicObjectList = value;
            }
            get {
                return m_dynamicObjectList;
            }
        }
        /// <summary>
        /// 对整个地图需要进行初始化的参数进行初始化
        /// </summary>
        /// <param name="maxWidth"></param>
        /// <param name="maxHeight"></param>
        public void InitSceneObjectInfo(int maxWidth,int maxHeight)
        {
            // The array size has to cover every integer cell CheckIsEarthByPosition can produce;
            // calling this again replaces the array and both lists, dropping all earlier entries.
            m_backgroundObjectInfoArray = new BackgroundObjectInfo[maxWidth, maxHeight];
            m_staticObjectList = new List<LORLEDOR_Object>();
            DynamicObjectList = new List<LORLEDOR_Object>();
        }
        /// <summary>
        /// 生成一般物体 用于升级后的生成方法
        /// </summary>
        /// <param name="_prefabKey"></param>
        /// <param name="_position"></param>
        /// <param name="_spriteName"></param>
        public void GenerateObject(string _prefabKey, Vector3 _position, string _spriteName = "null")
        {
            GameObject go;
            LORLEDOR_Object obj;
            //普通物体的生成
            if (m_objectPrefabDictionary.TryGetValue(_prefabKey, out go))
            {
                // The instance is parented under this manager's own transform, not a layer, and is
                // not returned. The literal string "null", which is also the default, means the
                // prefab's own sprite is kept.
                obj = GameObject.Instantiate(go, _position, this.transform.rotation, transform).GetComponent<LORLEDOR_Object>();
                if (!_spriteName.Equals("null"))
                {
                    // Here the prefab key itself is the sprite group passed to GetSpriteByName,
                    // unlike the methods below that split the sprite name.
                    obj.SetSprite(SpriteManager.Instance.GetSpriteByName(_prefabKey, _spriteName));
                }
            }//背景物体的生成
            else if (m_scenePrefabDictionary.TryGetValue(_prefabKey, out go))
            {
                obj = GameObject.Instantiate(go, _position, this.transform.rotation, transform).GetComponent<LORLEDOR_Object>();
                if (!_spriteName.Equals("null"))
                {
                    obj.SetSprite(SpriteManager.Instance.GetSpriteByName(_prefabKey, _spriteName));
                }
            }else
            {
                // When neither dictionary has the key, nothing is created and both the bare key
                // and a fuller message are logged.
                Debug.Log(_prefabKey);
                Debug.LogError("can not find prefab in dic——Prefabkey:" + _prefabKey+"  spritename:"+_spriteName);
            }

        }
        /// <summary>
        /// 生成一般背景物体 用于升级后的生成方法
        /// </summary>
        public void GenerateBackGroundObject(string _prefabKey, Vector3 _position, string _spriteName = "null")
        {
            GameObject go;
            LORLEDOR_Object obj;
            // Same steps as GenerateObject except that the scene dictionary is tried first, which
            // only changes the result for keys present in both.
            if (m_scenePrefabDictionary.TryGetValue(_prefabKey, out go))
            {
                obj = GameObject.Instantiate(go, _position, this.transform.rotation, transform).GetComponent<LORLEDOR_Object>();
                if (!_spriteName.Equals("null"))
                {
                    obj.SetSprite(SpriteManager.Instance.GetSpriteByName(_prefabKey, _spriteName));
                }
            }
            else if (m_objectPrefabDictionary.TryGetValue(_prefabKey, out go))
            {
                obj = GameObject.Instantiate(go, _position, this.transform.rotation, transform).GetComponent<LORLEDOR_Object>();
                if (!_spriteName.Equals("null"))
                {
                    obj.SetSprite(SpriteManager.Instance.GetSpriteByName(_prefabKey, _spriteName));
                }
            }
            else
            {
                Debug.LogError("can not find prefab in dic——" + _prefabKey);
            }

        }
        /// <summary>
        /// 生成背景物体 用于搜寻后的生成方法
        /// </summary>
        public LORLEDOR_Object GenerateBackgroundObjectAndGet(string _spriteName, Vector3 _position,bool _isEditor = false)
        {
            // The name must contain an underscore. The part before the first one is the prefab key
            // and the second part is the sprite group: "A_B" looks up key "A" and calls
            // GetSpriteByName("B", "A_B"), and for "A_B_C" only "B" is passed as the group. An
            // empty name, or one without '_', returns null without logging.
            if (string.Empty != _spriteName && _spriteName.Contains("_"))
            {
                string[] _spriteInfo = _spriteName.Split('_');
                GameObject go;
                LORLEDOR_Object obj;
                if (m_scenePrefabDictionary.TryGetValue(_spriteInfo[0],out go) || m_objectPrefabDictionary.TryGetValue(_spriteInfo[0],out go))
                {
                    obj = GameObject.Instantiate(go, _position, transform.rotation, m_backGroundLayer).GetComponent<LORLEDOR_Object>();
                    // A sprite is only assigned when the new instance has none, so a prefab that
                    // brings its own sprite keeps it whatever the name says.
                    if(!obj.HasSprite())
                        obj.SetSprite(SpriteManager.Instance.GetSpriteByName(_spriteInfo[1], _spriteName));
                    // Keeps the full original name on the instance rather than just the prefab
                    // key.
                    obj.m_spriteName = _spriteName;
                    return obj;
                }
                else
                {
                    // Names containing "Record" fail without an error here;
                    // GenerateRecordObjectAndGet reads such names with the prefab key in the
                    // second segment instead.
                    if (!_spriteName.Contains("Record"))
                    {
                        Debug.LogError("can not find background prefab in dic_"+_spriteName);
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 生成静态物体 用于搜寻后的生成方法
        /// </summary>
        public LORLEDOR_Object GenerateStaticObjectAndGet(string _prefabKey, Vector3 _position, string _spriteName = "null")
        {
            GameObject go;
            LORLEDOR_Object obj;
            // A two-argument call binds to this overload, because only this one has a default for
            // its third parameter. Unlike the bool overload, the caller's y is kept and the prefab
            // key is passed separately. The sprite group is the part of _spriteName before its
            // first '_', so "A_B" requests group "A".
            if (m_scenePrefabDictionary.TryGetValue(_prefabKey, out go))
            {
                obj = GameObject.Instantiate(go, _position, transform.rotation, m_staticLayer).GetComponent<LORLEDOR_Object>();
                if (!_spriteName.Equals("null"))
                {
                    obj.SetSprite(SpriteManager.Instance.GetSpriteByName(_spriteName.Split('_')[0], _spriteName));
                }
                return obj;
            }
            else if (m_objectPrefabDictionary.TryGetValue(_prefabKey, out go))
            {
                Debug.Log(_prefabKey);

                obj = GameObject.Instantiate(go, _position, transform.rotation, m_staticLayer).GetComponent<LORLEDOR_Object>();
                if (!_spriteName.Equals("null"))
                {
                    obj.SetSprite(SpriteManager.Instance.GetSpriteByName(_spriteName.Split('_')[0], _spriteName));
                }
                return obj;
            }
            else if (WeaponManager.Instance.m_weaponPrefabDictionary.TryGetValue(_prefabKey, out go))
            {
                Debug.Log(_prefabKey);

                obj = GameObject.Instantiate(go, _position, transform.rotation, m_staticLayer).GetComponent<LORLEDOR_Object>();
                if (!_spriteName.Equals("null"))
                {
                    obj.SetSprite(SpriteManager.Instance.GetSpriteByName(_spriteName.Split('_')[0], _spriteName));
                }
                return obj;


            }
            else
            {
                //生成静态物体应该不用添加至mapitem字典，因为搜寻的是小于1的地方，就算生成新的静态物体它也搜寻不到
                Debug.LogError("can not find prefab in dic " + _prefabKey);
                return null;
            }
        }
        public LORLEDOR_Object GenerateStaticObjectAndGet(string _spriteName, Vector3 _position, bool _isEditor)
        {
            // "Gold" is let through without an underscore, so its split has one element; the
            // sprite step below is skipped for Obj_Gold instances, so index 1 is not read for
            // them. Other names follow the background rule: "A_B" uses prefab key "A" and sprite
            // group "B".
            if (_spriteName.Equals("Gold") || (string.Empty != _spriteName && _spriteName.Contains("_")))
            {
                string[] _spriteInfo = _spriteName.Split('_');
                GameObject go;
                LORLEDOR_Object obj;
                if (m_scenePrefabDictionary.TryGetValue(_spriteInfo[0], out go) ||
                    m_objectPrefabDictionary.TryGetValue(_spriteInfo[0], out go) ||
                    WeaponManager.Instance.m_weaponPrefabDictionary.TryGetValue(_spriteInfo[0], out go))
                {
                    // The height comes from the prefab's own y position, not from the caller's y.
                    _position.y = go.transform.position.y;

                    obj = GameObject.Instantiate(go, _position, transform.rotation, m_staticLayer).GetComponent<LORLEDOR_Object>();
                    // Sprites are assigned only when the instance has none and is not Obj_Gold.
                    if (!obj.HasSprite()&&!(obj is Obj_Gold))//对播放编辑器的初始物体进行特殊处理
                    {
                        obj.SetSprite(SpriteManager.Instance.GetSpriteByName(_spriteInfo[1], _spriteName));
                    }
                    obj.m_spriteName = _spriteName;
                    return obj;
                }
                else
                {
                    Debug.LogError("can not find static prefab in dic_spriteName:" + _spriteName);
                }
            }

            return null;
        }
        /// <summary>
        /// Dynamic objects get no SetSprite call. The name only selects the prefab and is stored in
        /// m_spriteName, so any sprite comes from the prefab itself.
        /// </summary>
        public LORLEDOR_Object GenerateDynamicObjectAndGet(string _spriteName, Vector3 _position, bool _isEditor = true)
        {
            if (string.Empty != _spriteName && _spriteName.Contains("_"))
            {
                string[] _spriteInfo = _spriteName.Split('_');
                GameObject go;
                LORLEDOR_Object obj;
                if (m_scenePrefabDictionary.TryGetValue(_spriteInfo[0], out go) ||
                    m_objectPrefabDictionary.TryGetValue(_spriteInfo[0], out go) ||
                    WeaponManager.Instance.m_weaponPrefabDictionary.TryGetValue(_spriteInfo[0], out go))
                {

                        obj = GameObject.Instantiate(go, _position, transform.rotation, m_dynamicLayer).GetComponent<LORLEDOR_Object>();
                    
                    obj.m_spriteName = _spriteName;
                    return obj;
                }
                else
                {
                    Debug.LogError("can not find dynamic prefab in dic_"+_spriteName);
                }
            }
            return null;
        }
        /// <summary>
        ///制造一个选择框
        /// </summary>
        /// <param name="_spriteName"></param>
        /// <param name="_position"></param>
        public LORLEDOR_Object GenerateRecordObjectAndGet(string _spriteName, Vector3 _position)
        {
            // The segment order is reversed from the background and static methods: for "A_B" the
            // prefab key is "B" and the sprite group is "A". Only the scene and object
            // dictionaries are searched, and m_spriteName is not set on the result.
            if (string.Empty != _spriteName && _spriteName.Contains("_"))
            {
                string[] _spriteInfo = _spriteName.Split('_');
                GameObject go;
                LORLEDOR_Object obj;
                if (m_scenePrefabDictionary.TryGetValue(_spriteInfo[1], out go)||m_objectPrefabDictionary.TryGetValue(_spriteInfo[1],out go) )
                {
                    obj = GameObject.Instantiate(go,_position,transform.rotation,m_backGroundLayer).GetComponent<LORLEDOR_Object>();
                    if(!obj.HasSprite())
                        obj.SetSprite(SpriteManager.Instance.GetSpriteByName(_spriteInfo[0], _spriteName));

                    Debug.Log("RecordObject SpriteName : " + _spriteName);
                    return obj;
                }
                else
                {
                    Debug.LogError("can not find record prefab in dic");
                }
            }
            return null;
        }
        /// <summary>
        /// 用于不在本Manager产生的物体的生成
        /// </summary>
        public LORLEDOR_Object GenerateObjectInRoot(string _prefabKey, Vector3 _position, string _spriteName="null")
        {
            GameObject go;
            LORLEDOR_Object obj;
            if (m_scenePrefabDictionary.TryGetValue(_prefabKey, out go))
            {
                _position.y = go.transform.position.y;
                // Without a parent the instance lands at the scene root. The y is taken from the
                // prefab, so only the caller's x and z are used.
                obj = GameObject.Instantiate(go, _position, transform.rotation).GetComponent<LORLEDOR_Object>();
                if (!_spriteName.Equals("null"))
                {
                    // The sprite group is the part of _spriteName before its first '_', the same
                    // as in the string overload of GenerateStaticObjectAndGet.
                    obj.SetSprite(SpriteManager.Instance.GetSpriteByName(_spriteName.Split('_')[0], _spriteName));
                }
                return obj;
            }
            else if (m_objectPrefabDictionary.TryGetValue(_prefabKey, out go))
            {
                _position.y = go.transform.position.y;
                obj = GameObject.Instantiate(go, _position, transform.rotation).GetComponent<LORLEDOR_Object>();
                if (!_spriteName.Equals("null"))
                {
                    obj.SetSprite(SpriteManager.Instance.GetSpriteByName(_spriteName.Split('_')[0], _spriteName));
                }
                return obj;
            }
            else
            {
                Debug.LogError("can not find prefab in dic");
                return null;
            }
        }
        /// <summary>
        /// 通过遍历场景中已经初始化生成的物体来获得一个满足要求的物体
        /// </summary>
        /// <param name="_spriteType"></param>
        /// <param name="_needSameBuilding"></param>
        /// <param name="_isStatic"></param>
        /// <param name="_count"></param>
        /// <returns></returns>
        public List<Transform> GetTaskObject_Traversal(SpriteType _spriteType, bool _needSameBuilding, bool _isStatic,int _count = 1000)
        {
            // The result is an empty list, never null, when nothing matches.
            List<Transform> _matchObjectList = new List<Transform>();
            // _isStatic picks which list is searched; only the static branch also limits matches
            // to Obj_Base_Decorator_Breakable.
            if (_isStatic)
            {
                foreach (LORLEDOR_Object _obj in m_staticObjectList)
                {
                    // _count caps the result: with _count = 2 the loop stops once two objects have
                    // matched, and a starting value of 0 or less gives an empty list.
                    if (_count <= 0)
                    {
                        break;
                    }
                    // The first match fixes the group. With _needSameBuilding set, later objects
                    // whose m_groupId differs from that first match are skipped, so every result
                    // shares one m_groupId.
                    if (_needSameBuilding && _matchObjectList.Count != 0)
                    {
                        if (_obj.m_groupId != _matchObjectList[0].GetComponent<LORLEDOR_Object>().m_groupId)
                        {
                            continue;
                        }
                    }
                    if (_obj is Obj_Base_Decorator_Breakable)
                    {
                        // SpriteType.NULL accepts every breakable object whatever its sprite.
                        if (_spriteType == SpriteType.NULL)
                        {
                            _matchObjectList.Add(_obj.transform);
                            _count--;
                        }
                        else
                        {
                            // The enum name must equal the sprite's name with any "(Clone)"
                            // removed, so a sprite named "X(Clone)" matches the SpriteType value
                            // X.
                            if (_spriteType.ToString().Equals(_obj.GetSprite().name.Replace("(Clone)",string.Empty)))
                            {
                                _matchObjectList.Add(_obj.transform);

                                _count--;
                            }
                        }
                    }

                }
            }
            else
            {
                // The dynamic branch has no type filter, so any object in the list can match.
                foreach (LORLEDOR_Object _obj in m_dynamicObjectList)
                {
                    if (_count <= 0)
                    {
                        break;
                    }
                    if (_needSameBuilding && _matchObjectList.Count != 0)
                    {
                        if (_obj.m_groupId != _matchObjectList[0].GetComponent<LORLEDOR_Object>().m_groupId)
                        {
                            continue;
                        }
                    }

                    if (_spriteType == SpriteType.NULL)
                    {
                        _matchObjectList.Add(_obj.transform);
                        _count--;
                    }
                    else
                    {
                        if (_spriteType.ToString().Equals(_obj.GetSprite().name.Replace("(Clone)", string.Empty)))
                        {
                            _matchObjectList.Add(_obj.transform);

                            _count--;
                        }
                    }

                }
            }
            return _matchObjectList;
        }

        /// <summary>
        ///检测物体正下方的类型
        /// </summary>
        /// <param name="_detectObject">如果是做做下方墙壁的类型检测则传入Obj_Base_Wall</param>
        /// <returns></returns>
        public LORLEDOR_Object GetObjectByLocateRay_CenterDetection(Vector3 _position, LORLEDOR_Object _detectObject = null)
        {
            Vector3 pos;
            // The ray starts 100 units above the point and runs 500 units down, so it reaches
            // colliders from 100 above to 400 below the given y.
            pos = _position + new Vector3(0, 100f, 0);
            Ray ray = new Ray(pos, new Vector3(0, -1f, 0));
            // The hits from RaycastAll are in no guaranteed order, so they are sorted by distance
            // to make hits[0] the topmost collider.
            RaycastHit[] hits = Physics.RaycastAll(ray,500);
            Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
            if (hits.Length > 0)
            {
                /*因为带碰撞体的非LWS_Object物体应该很少，此处先不做越界保护*/

                if (null == _detectObject)
                {
                    // This returns null when the first collider has no LORLEDOR_Object, even if a later
                    // hit does have one.
                    return hits[0].collider.transform.GetComponent<LORLEDOR_Object>();
                }
                else {
                    // Only walls are searched for. If _detectObject is anything other than an
                    // Obj_Base_Wall, no hit matches and the method returns null; only the type of
                    // _detectObject is checked, never its fields.
                    foreach (RaycastHit _hit in hits)
                    {
                        if (_detectObject is Obj_Base_Wall && _hit.collider.transform.GetComponent<LORLEDOR_Object>() is Obj_Base_Wall)
                        {
                            return _hit.collider.transform.GetComponent<LORLEDOR_Object>();
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        ///检测物体下方的中心以及四周的类型
        /// </summary>
        /// <param name="_detectObject">如果是做做下方墙壁的类型检测则传入Obj_Base_Wall</param>
        /// <returns></returns>
        public LORLEDOR_Object GetObjectByLocateRay_FivePointSamplingDetection(Vector3 _position, LORLEDOR_Object _detectObject = null)
        {
            // Samples up to five points in this order: the centre, then +z, -z, -x and +x at 0.4
            // units. When _detectObject is null, the first sample with any hit decides the result;
            // otherwise the first wall found, in sample order, is returned.
            Vector3  pos= _position + new Vector3(0, 100f, 0);
            Ray ray = new Ray(pos, new Vector3(0, -1f, 0));
            // Unlike GetObjectByLocateRay_CenterDetection, these hits are not sorted, so hits[0]
            // is whichever hit RaycastAll lists first, and Unity does not order that array by
            // distance.
            RaycastHit[] hits = Physics.RaycastAll(ray, 500);
            if (hits.Length > 0)
            {
                /*因为带碰撞体的非LWS_Object物体应该很少，此处先不做越界保护*/

                if (null == _detectObject)
                {
                    // With no _detectObject, any hit at the centre returns at once, even a
                    // collider without an LORLEDOR_Object, which returns null. The side samples are
                    // then never tried.
                    return hits[0].collider.transform.GetComponent<LORLEDOR_Object>();
                }
                else {
                    foreach (RaycastHit _hit in hits)
                    {
                        if (_detectObject is Obj_Base_Wall && _hit.collider.transform.GetComponent<LORLEDOR_Object>() is Obj_Base_Wall)
                        {
                            Debug.Log("Return");
                            return _hit.collider.transform.GetComponent<LORLEDOR_Object>();
                        }
                    }
                }
            }
            //其他四个方向的采样
            pos = _position + new Vector3(0, 100f, 0.4f);
            // Each side sample repeats the centre logic; only the ray origin moves.
            ray = new Ray(pos, new Vector3(0, -1f, 0));
            hits = Physics.RaycastAll(ray, 500);
            if (hits.Length > 0)
            {
                /*因为带碰撞体的非LWS_Object物体应该很少，此处先不做越界保护*/

                if (null == _detectObject)
                {
                    return hits[0].collider.transform.GetComponent<LORLEDOR_Object>();
                }
                else
                {
                    foreach (RaycastHit _hit in hits)
                    {
                        if (_detectObject is Obj_Base_Wall && _hit.collider.transform.GetComponent<LORLEDOR_Object>() is Obj_Base_Wall)
                        {
                            return _hit.collider.transform.GetComponent<LORLEDOR_Object>();
                        }
                    }
                }
            }
            
            pos = _position + new Vector3(0, 100f, -0.4f);
            ray = new Ray(pos, new Vector3(0, -1f, 0));
            hits = Physics.RaycastAll(ray, 500);
            if (hits.Length > 0)
            {
                /*因为带碰撞体的非LWS_Object物体应该很少，此处先不做越界保护*/

                if (null == _detectObject)
                {
                    return hits[0].collider.transform.GetComponent<LORLEDOR_Object>();
                }
                else
                {
                    foreach (RaycastHit _hit in hits)
                    {
                        if (_detectObject is Obj_Base_Wall && _hit.collider.transform.GetComponent<LORLEDOR_Object>() is Obj_Base_Wall)
                        {
                            return _hit.collider.transform.GetComponent<LORLEDOR_Object>();
                        }
                    }
                }
            }
            pos = _position + new Vector3(-0.4f, 100f, 0);
            ray = new Ray(pos, new Vector3(0, -1f, 0));
            hits = Physics.RaycastAll(ray, 500);
            if (hits.Length > 0)
            {
                /*因为带碰撞体的非LWS_Object物体应该很少，此处先不做越界保护*/

                if (null == _detectObject)
                {
                    return hits[0].collider.transform.GetComponent<LORLEDOR_Object>();
                }
                else
                {
                    foreach (RaycastHit _hit in hits)
                    {
                        if (_detectObject is Obj_Base_Wall && _hit.collider.transform.GetComponent<LORLEDOR_Object>() is Obj_Base_Wall)
                        {
                            return _hit.collider.transform.GetComponent<LORLEDOR_Object>();
                        }
                    }
                }
            }
            pos = _position + new Vector3(0.4f, 100f, 0);
            ray = new Ray(pos, new Vector3(0, -1f, 0));
            hits = Physics.RaycastAll(ray, 500);
            if (hits.Length > 0)
            {
                /*因为带碰撞体的非LWS_Object物体应该很少，此处先不做越界保护*/

                if (null == _detectObject)
                {
                    return hits[0].collider.transform.GetComponent<LORLEDOR_Object>();
                }
                else
                {
                    foreach (RaycastHit _hit in hits)
                    {
                        if (_detectObject is Obj_Base_Wall && _hit.collider.transform.GetComponent<LORLEDOR_Object>() is Obj_Base_Wall)
                        {
                            return _hit.collider.transform.GetComponent<LORLEDOR_Object>();
                        }
                    }
                }
            }

            return null;
        }
        /// <summary>
        ///检测物体下方的中心以及四周的类型
        /// </summary>
        /// <param name="_type">需要检测的物体类型名，为null时返回第一个检测到的物体</param>
        /// <returns></returns>
        public LORLEDOR_Object GetObjectByLocateRay_FivePointSamplingDetection(Vector3 _position, string _type = null)
        {
            // Uses the same five-sample order as the wall overload, but with 0.45-unit offsets,
            // and matches on a type name instead of an object.
            Vector3 pos = _position + new Vector3(0, 100f, 0);
            Ray ray = new Ray(pos, new Vector3(0, -1f, 0));
            RaycastHit[] hits = Physics.RaycastAll(ray, 500);
            if (hits.Length > 0)
            {
                /*因为带碰撞体的非LWS_Object物体应该很少，此处先不做越界保护*/

                if (null == _type)
                {
                    return hits[0].collider.transform.GetComponent<LORLEDOR_Object>();
                }
                else
                {
                    foreach (RaycastHit _hit in hits)
                    {
                        // System.Type.GetType must resolve _type to the exact runtime class.
                        // Subclasses do not match, and a name that does not resolve gives null,
                        // which no component type equals, so that sample finds nothing. Types in
                        // this assembly need their namespace-qualified name.
                        if ((_hit.collider.transform.GetComponent<LORLEDOR_Object>() != null)&& (_hit.collider.transform.GetComponent<LORLEDOR_Object>()).GetType().Equals(System.Type.GetType(_type)))
                        {
                            return _hit.collider.transform.GetComponent<LORLEDOR_Object>();
                        }
                    }
                }
            }
            //其他四个方向的采样
            pos = _position + new Vector3(0, 100f, 0.45f);
            ray = new Ray(pos, new Vector3(0, -1f, 0));
            hits = Physics.RaycastAll(ray, 500);
            if (hits.Length > 0)
            {
                /*因为带碰撞体的非LWS_Object物体应该很少，此处先不做越界保护*/

                if (null == _type)
                {
                    return hits[0].collider.transform.GetComponent<LORLEDOR_Object>();
                }
                else
                {
                    foreach (RaycastHit _hit in hits)
                    {
                        if (_hit.collider.transform.GetComponent<LORLEDOR_Object>() != null && (_hit.collider.transform.GetComponent<LORLEDOR_Object>()).GetType().Equals(System.Type.GetType(_type)))
                        {
                            return _hit.collider.transform.GetComponent<LORLEDOR_Object>();
                        }
                    }
                }
            }

            pos = _position + new Vector3(0, 100f, -0.45f);
            ray = new Ray(pos, new Vector3(0, -1f, 0));
            hits = Physics.RaycastAll(ray, 500);
            if (hits.Length > 0)
            {


                if (null == _type)
                {
                    return hits[0].collider.transform.GetComponent<LORLEDOR_Object>();
                }
                else
                {
                    foreach (RaycastHit _hit in hits)
                    {
                        if (_hit.collider.transform.GetComponent<LORLEDOR_Object>() != null && (_hit.collider.transform.GetComponent<LORLEDOR_Object>()).GetType().Equals(System.Type.GetType(_type)))
                        {
                            return _hit.collider.transform.GetComponent<LORLEDOR_Object>();
                        }
                    }
                }
            }
            pos = _position + new Vector3(-0.45f, 100f, 0);
            ray = new Ray(pos, new Vector3(0, -1f, 0));
            hits = Physics.RaycastAll(ray, 500);
            if (hits.Length > 0)
            {

                if (null == _type)
                {
                    return hits[0].collider.transform.GetComponent<LORLEDOR_Object>();
                }
                else
                {
                    foreach (RaycastHit _hit in hits)
                    {
                        if (_hit.collider.transform.GetComponent<LORLEDOR_Object>() != null && (_hit.collider.transform.GetComponent<LORLEDOR_Object>()).GetType().Equals(System.Type.GetType(_type)))
                        {
                            return _hit.collider.transform.GetComponent<LORLEDOR_Object>();
                        }
                    }
                }
            }
            pos = _position + new Vector3(0.45f, 100f, 0);
            ray = new Ray(pos, new Vector3(0, -1f, 0));
            hits = Physics.RaycastAll(ray, 500);
            if (hits.Length > 0)
            {
                if (null == _type)
                {
                    return hits[0].collider.transform.GetComponent<LORLEDOR_Object>();
                }
                else
                {
                    foreach (RaycastHit _hit in hits)
                    {
                        if (_hit.collider.transform.GetComponent<LORLEDOR_Object>() != null && (_hit.collider.transform.GetComponent<LORLEDOR_Object>()).GetType().Equals(System.Type.GetType(_type)))
                        {
                            return _hit.collider.transform.GetComponent<LORLEDOR_Object>();
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        ///通过位置检测有没有墙体，是不是地面
        /// </summary>
        /// <param name="_position"></param>
        public bool CheckIsEarthByPosition(Vector3 _position)
        {
            // Bounds are compared in world units against m_mapWidth and m_mapHeight; a point
            // outside the map counts as not ground.
            if (_position.x < 0 || _position.z < 0 || _position.x > m_mapWidth || _position.z > m_mapHeight)
            {
                Debug.LogError("Out of boundary");
                return false;
            }

            // Coordinates are truncated to a cell, so (3.7, 0, 2.2) reads cell [3, 2].
            BackgroundObjectInfo _info = m_backgroundObjectInfoArray[(int)_position.x, (int)_position.z];
            // An empty cell, or a chain in which every entry names grass or earth ground, gives
            // true; the first entry of any other kind gives false.
            while (_info != null)//先判断有没有添加新的物体，如果有，才转向背景图
            {
                //添加新的物体,如果不是草也不是地面则为false
                if (_info.m_backgroundObject.m_spriteName.Contains(SpriteType.Ground_Grass_Grass.ToString())
                    || _info.m_backgroundObject.m_spriteName.Contains(SpriteType.Ground_Ground_Ground_Earth.ToString()))
                {
                    _info = _info.m_next;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 通过位置查询非背景物体
        /// </summary>
        /// <param name="_position"></param>
        /// <returns></returns>
        public LORLEDOR_Object GetObjectByPosition(Vector3 _position)
        {
            // Physics.Raycast reports only the nearest collider, so this returns the topmost
            // object under the point. It returns null when nothing is hit or when that collider
            // has no LORLEDOR_Object.
            RaycastHit hit = new RaycastHit();
            Vector3 pos = _position + new Vector3(0, 100f, 0);
            Ray ray = new Ray(pos, new Vector3(0, -1f, 0));
            //建筑等有障碍物物体
            if (Physics.Raycast(ray, out hit, 500))
            {
                /*因为带碰撞体的非LWS_Object物体应该很少，此处先不做越界保护*/
                return hit.collider.transform.GetComponent<LORLEDOR_Object>();
            }
            return null;
        }
        /// <summary>
        /// 通过位置查询一个区域是否有一种物体
        /// </summary>
        /// <param name="_position"></param>
        /// <returns></returns>
        public List<LORLEDOR_Object> GetObjectsByPosition(Vector3 _position)
        {
            Vector3 pos = _position + new Vector3(0, 100f, 0);
            Ray ray = new Ray(pos, new Vector3(0, -1f, 0));
            //12层是area层，检测时排除该层
            int layerMask = ~(1 << 12);
            // No hits gives null rather than an empty list, and the list keeps the RaycastAll
            // order, which is not sorted by distance.
            RaycastHit[] hits = Physics.RaycastAll(ray, 500f, layerMask);
            if (hits.Length > 0)
            {
                List<LORLEDOR_Object> objs = new List<LORLEDOR_Object>();
                foreach (RaycastHit hit in hits)
                {
                    // Colliders without an LORLEDOR_Object add null entries, so callers may get nulls
                    // inside the list.
                    objs.Add(hit.collider.transform.GetComponent<LORLEDOR_Object>());
                }
                return objs;
                /*因为带碰撞体的非LWS_Object物体应该很少，此处先不做越界保护*/
            }
            return null;
        }
        /// <summary>
        /// 通过位置获取背景图片物体
        /// </summary>
        /// <param name="_position"></param>
        /// <returns></returns>
        public LORLEDOR_Object GetBackgroundObjectByPosition(Vector3 _position)
        {
            return null;
        }
        /// <summary>
        /// 在其他物体上再次添置一个物体
        /// </summary>
        /// <param name="_object"></param>
        /// <param name="_layerLevel"></param>
        public void CreateMapObjectByMoveToParent(LORLEDOR_Object _object, LayerLevel _layerLevel)
        {

            // Setting transform.parent keeps the world position. Record and unknown levels leave
            // the parent unchanged, but the object is still activated below.
            switch (_layerLevel)
            {
                case LayerLevel.BackgroundLayer:
                    _object.transform.parent = m_backGroundLayer;
                    break;
                case LayerLevel.StaticLayer:
                    _object.transform.parent = m_staticLayer;
                    break;
                case LayerLevel.DynamicLayer:
                    _object.transform.parent = m_dynamicLayer;
                    break;
                case LayerLevel.Record://暂时用不到
                    break;
                default:
                    Debug.LogError("Wrong layerlevel");
                    break;
            }
            _object.gameObject.SetActive(true);
        }
        /// <summary>
        ///删除方块时把需要删除的物体从父物体中移出并隐藏
        /// </summary>
        /// <param name="_object"></param>
        public void DestoryMapObjectByRemoveParent(LORLEDOR_Object _object)
        {
            // The object is only detached to the scene root and hidden, not destroyed, so
            // CreateMapObjectByMoveToParent can later reparent and show it again. Nothing is
            // removed from m_staticObjectList or m_dynamicObjectList here.
            _object.transform.parent = null;
            _object.gameObject.SetActive(false);
        }
        /// <summary>
        /// 删除静态物体，需要在管理器中去掉物体
        /// </summary>
        /// <param name="obj"></param>
        public void RemoveStaticObject(LORLEDOR_Object obj) {
            // Removing it from the list first stops GetTaskObject_Traversal from returning it.
            // Destroy takes effect at the end of the frame, so the object still exists until then.
            m_staticObjectList.Remove(obj);
            Destroy(obj.gameObject);
        }
    }
}
