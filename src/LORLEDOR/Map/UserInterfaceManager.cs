/*
 * Builds and runs the map editor's panels on top of the MapEditor singleton. Init must run once
 * the editor's tile set manager is ready: it creates one dropdown option and one page of tile
 * buttons per tile set, with option, page and tile set array indices kept equal, and it fills the
 * building type dropdown. Dropdown changes and tile button clicks pass a tile set and sprite to
 * the editor. SetDropDownValue moves the dropdown from a tile set while the change callback is
 * turned off. MenuBarEvent resizes, saves, loads and deletes scenes or buildings through the
 * editor's save manager, and it records resizes and loads on the editor's undo stack.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Multiverse.LORLEDOR.Map
{
	/// <summary>
	/// 用户界面管理类
	/// </summary>
	public class UserInterfaceManager : MonoBehaviour
	{
		// 引用

		// 图块按钮预制件
		public GameObject m_tileButton;
		// 是否触发拉列表事件
		[HideInInspector]
		public bool m_isTrggerDropDownValueChangeEvent;

		// 拥有的数据

		// 图块选项物体父对象
		[SerializeField]
		private GameObject m_tileOptions;
		// 图块选项物体页对象
		[SerializeField]
		private GameObject m_tileOptionsPage;
		// 交互界面
		[SerializeField]
		private GameObject m_interface;
		// 交互界面开关
		[SerializeField]
		private GameObject m_interfaceOpenButton;
		// 菜单栏界面
		[SerializeField]
		private GameObject m_menuBar;
		// 场景存档界面
		[SerializeField]
		private GameObject m_saveAndLoad_scene;
		// 建筑存档界面
		[SerializeField]
		private GameObject m_saveAndLoad_building;
		// 菜单栏开关
		[SerializeField]
		private GameObject m_menuBarOpenButton;
		// 图块ALL选项框
		[SerializeField]
		private Dropdown m_dropDown;
		// 自定义地图尺寸宽度输入框
		[SerializeField]
		private InputField m_customMapWidthInputField;
		// 自定义地图尺寸高度输入框
		[SerializeField]
		private InputField m_customMapHeightInputField;
		// 自定义场景名输入框
		[SerializeField]
		private InputField m_customSceneNameInputField;
		// 自定义场景类型
		[SerializeField]
		private Dropdown m_customMapTypeDropDown;
		// 自定义建筑类型
		[SerializeField]
		private GameObject m_customBuildingTypeDropDownGameObject;
		// 自定义建筑数量
		[SerializeField]
		private Text m_customBuildingCountText;
		// 自定义建筑编号输入框
		[SerializeField]
		private InputField m_customBuildingNumInputField;
		// 图块预览图
		[SerializeField]
		private GameObject m_tilePreviewImage;
		// 空精灵
		[SerializeField]
		private Sprite m_emptySprite;
		// 浏览建筑窗口
		[SerializeField]
		private GameObject m_browseWindow;
		// 浏览建筑选项
		[SerializeField]
		private GameObject m_browseBuildingOption;
		// 提示文本
		[SerializeField]
		private Text m_tipsText;
		// 图块选项下拉列表数据
		private List<Dropdown.OptionData> m_dropDownOptionDataList;
		// 图块选项物体页对象列表
		private List<GameObject> m_tileOptionsPagesList;
		// 当前激活的图块选项物体页对象索引
		private int m_currentActiveTileOptionsPageInex;
		// 地图编辑器
		private MapEditor m_mapEditor;
		// 场景类型
		private MapType m_mapType;
		// 上一场景类型
		private MapType m_lastMapType;
		// 建筑类型
		private BuildingType m_buildingType;
		// 上一建筑类型
		private BuildingType m_lastBuildingType;
		// 建筑类型名字典
		private Dictionary<BuildingType, string> m_buildingTypeNameDictionary;
		// 地图最小长度
		private int m_minMapLengh = 4;
		// 地图最大长度
		private int m_maxMapLengh = 300;

		// 初始化
		public void Init()
		{
			// 获取地图编辑器
			m_mapEditor = MonoSingleton<MapEditor>.Instance;
			// 初始化图块窗口数据
			InitTileWindow();
			// 初始化建筑类型数据
			InitBuildingTypeName();
			// 初始化图块预览图精灵
			SetPreviewTileImage();
			// 触发下拉菜单选中值改变事件
			m_isTrggerDropDownValueChangeEvent = true;
		}

		// 设置图块预览图图像
		public void SetPreviewTileImage(Sprite _sprite = null)
		{
			// A null sprite shows the empty sprite, so Init clears the preview by calling this
			// with no argument.
			if (null == _sprite)
			{
				// 将预览图精灵设置为空精灵
				m_tilePreviewImage.GetComponent<Image>().sprite = m_emptySprite;
			}
			else
			{
				// 将预览图精灵设置为传入精灵
				m_tilePreviewImage.GetComponent<Image>().sprite = _sprite;
			}
		}

		// 交互开关
		public void InterfaceToggle(bool _isOpen)
		{
			// 开启
			if (_isOpen)
			{
				// 开启地图编辑器编辑模式
				m_mapEditor.m_isEditorEnabled = true;
				// 开启交互面板并关闭面板开关
				m_interface.SetActive(true);
				// Map editing is enabled exactly while the panel is open, and the open button
				// shows only while the panel is closed.
				m_interfaceOpenButton.SetActive(false);
			}
			// 关闭
			else
			{
				// 关闭地图编辑器编辑模式
				m_mapEditor.m_isEditorEnabled = false;
				// 关闭交互面板并打开面板开关
				m_interface.SetActive(false);
				m_interfaceOpenButton.SetActive(true);
			}
		}

		// 菜单栏开关
		public void MenuBarToggle(bool _isOpen)
		{
			// 开启
			if (_isOpen)
			{
				// 开启菜单栏并关闭菜单栏开关
				m_menuBar.SetActive(true);
				m_menuBarOpenButton.SetActive(false);
			}
			// 关闭
			else
			{
				// 关闭菜单栏并打开菜单栏开关
				m_menuBar.SetActive(false);
				m_menuBarOpenButton.SetActive(true);
			}
		}

		// 打开或关闭提示
		public void OpenOrCloseTips()
		{
			// Comparing with false uses Unity's object conversion, so a destroyed Text counts as
			// missing just like a null one.
			if (false == m_tipsText)
			{
				Debug.LogError("Tips text is null");
				return;
			}
			// The switch depends on the exact short label: any other text, the long list included,
			// turns back into the short label.
			if (m_tipsText.text.Equals("F7：打开提示"))
			{
				m_tipsText.text = "左键：绘制图块\n左Shift + 左键：擦除目标\n左Ctrl + 左键：多选目标\n左Ctrl + 方向键：移动目标\n左Ctrl + D：删除选择的目标\n左Alt + 左键：拾取绘制图块\nZ：撤销\nY：重做\nF6：强制变绿\nF7：关闭提示";
			}
			else
			{
				m_tipsText.text = "F7：打开提示";
			}
		}

		// 设置自定义地图尺寸输入框
		public void SetCustomMapSizeInputField(int _width, int _height)
		{
			m_customMapWidthInputField.GetComponent<InputField>().text = _width.ToString();
			m_customMapHeightInputField.GetComponent<InputField>().text = _height.ToString();
		}

		// 设置建筑类型选项值
		public void SetBuildingTypeDropDownValue(BuildingType _buildingType)
		{
			// The enum value is used directly as the dropdown index, so this depends on the order
			// in which InitBuildingTypeName added the labels.
			m_customBuildingTypeDropDownGameObject.GetComponent<Dropdown>().value = (int)_buildingType;
		}

		// 设置地图类型选项值
		public void SetMapTypeDropDownValue(MapType _mapType)
		{
			m_customMapTypeDropDown.GetComponent<Dropdown>().value = (int)_mapType;
		}

		// 菜单栏事件
		// 0: resize the map to the size fields; 1: save, 2: load, 3: delete the map of the current map type
		// (a scene by the name field; a building of the building type and the map's size, variant by the
		// building number field, in the default building file; a building is loaded from the browse
		// window); 4: the map type or building type changed.
		public void MenuBarEvent(int _operation)
		{
			// The size locals hold the editor's size at the time of the call. Save and delete use
			// them as the building's size, and scene loading passes them by ref to receive the
			// loaded size.
			SaveAndLoadManager saveAndLoadManager = m_mapEditor.m_saveAndLoadManager;
			int width = m_mapEditor.m_mapWidth;
			int height = m_mapEditor.m_mapHeight;
			// An empty building number appends a new variant when saving.
			int BuildingNum() => string.IsNullOrEmpty(m_customBuildingNumInputField.text) ? -1 : System.Convert.ToInt32(m_customBuildingNumInputField.text);
			// Each case reads its fields when it runs. A non-numeric width, height or building
			// number makes Convert.ToInt32 throw and ends the event before the count update below.
			switch (_operation)
			{
				// 改变地图尺寸
				case 0:
					// Example: entries of 2 and 500 become 4 and 300, the class's limits.
					width = Mathf.Clamp(System.Convert.ToInt32(m_customMapWidthInputField.text), m_minMapLengh, m_maxMapLengh);
					height = Mathf.Clamp(System.Convert.ToInt32(m_customMapHeightInputField.text), m_minMapLengh, m_maxMapLengh);
					// Arguments are evaluated left to right, so the old width and height are read
					// before ResizeMap runs. The list ResizeMap returns goes into the undo entry.
					m_mapEditor.m_cacheManager.PushUndoOperationStack(new Operation_ChangeMapSize(m_mapEditor.m_mapWidth, m_mapEditor.m_mapHeight, width, height, m_mapEditor.ResizeMap(width, height, true)));
					break;
				// 保存
				case 1:
					if (m_mapType == MapType.Scene)
					{
						saveAndLoadManager.SaveMap(MapType.Scene, m_customSceneNameInputField.text, m_mapEditor.m_backgroundObjectInfoArray, m_mapEditor.m_staticObjectList, m_mapEditor.m_dynamicObjectList, m_mapEditor.m_recordList, width, height);
					}
					else
					{
						saveAndLoadManager.SaveMap(MapType.Building, saveAndLoadManager.m_mapDefaultName, m_mapEditor.m_backgroundObjectInfoArray, m_mapEditor.m_staticObjectList, m_mapEditor.m_dynamicObjectList, m_mapEditor.m_recordList, width, height, m_buildingType, BuildingNum());
						// The building file changed: it is read again next time.
						saveAndLoadManager.LoadOrUnloadBuildingXML(false);
					}
					break;
				// 读取
				case 2:
					if (m_mapType == MapType.Scene)
					{
						// An unknown scene name stops the load before the current map is cleaned,
						// so nothing changes.
						if (!saveAndLoadManager.CheckIfMapNameExist(MapType.Scene, m_customSceneNameInputField.text))
						{
							Debug.LogError("Cannot find map " + m_customSceneNameInputField.text);
							return;
						}
						m_mapEditor.CleanMapIfBuilded();
						saveAndLoadManager.LoadMap(MapType.Scene, m_customSceneNameInputField.text, out m_mapEditor.m_backgroundObjectInfoArray, out m_mapEditor.m_staticObjectList, out m_mapEditor.m_dynamicObjectList, out m_mapEditor.m_recordList, ref width, ref height);
						// The map takes the loaded size; undo gives the old size back before the old map.
						m_mapEditor.m_cacheManager.PushUndoOperationStack(new Operation_ChangeMapSize(m_mapEditor.m_mapWidth, m_mapEditor.m_mapHeight, width, height, new List<LORLEDOR_Object>()));
						m_mapEditor.ChangeMapSize(width, height);
						PushLoadMapCacheInUndoStack(m_mapEditor.m_backgroundObjectInfoArray, m_mapEditor.m_staticObjectList, m_mapEditor.m_dynamicObjectList, width, height);
					}
					else
					{
						m_browseWindow.SetActive(true);
						// For buildings nothing loads here; the browse window lists the saved
						// buildings, and clicking an entry does the load.
						InitBrowseWindow(saveAndLoadManager.GetBuildingPrefabStringInXML(m_buildingTypeNameDictionary));
					}
					break;
				// 删除
				case 3:
					if (m_mapType == MapType.Scene)
					{
						saveAndLoadManager.DeleteMap(MapType.Scene, m_customSceneNameInputField.text);
					}
					else
					{
						saveAndLoadManager.DeleteMap(MapType.Building, saveAndLoadManager.m_mapDefaultName, width, height, m_buildingType, BuildingNum());
						saveAndLoadManager.LoadOrUnloadBuildingXML(false);
					}
					break;
				// 地图类型或建筑类型改变
				case 4:
					// SetMapType records the previous types before switching, and the next load
					// puts those in its undo entry.
					SetMapType();
					m_saveAndLoad_scene.SetActive(m_mapType == MapType.Scene);
					m_saveAndLoad_building.SetActive(m_mapType == MapType.Building);
					break;
			}
			// The building panel shows how many variants of its type and size the building file holds.
			if (m_mapType == MapType.Building)
			{
				// The count uses the editor's size, read again after the operation, not the locals
				// captured at the start.
				m_customBuildingCountText.text = saveAndLoadManager.GetBuildingCount(m_buildingType, m_mapEditor.m_mapWidth, m_mapEditor.m_mapHeight, saveAndLoadManager.m_mapDefaultName).ToString();
			}
		}

		// 下拉列表选中值改变回调事件
		public void DropDownValueChangedEvent()
		{
			// 开启下拉菜单选中值改变事件
			if (m_isTrggerDropDownValueChangeEvent)
			{
				// Option i belongs to page i, so only values past the page list are rejected.
				// After the switch, the first button on the new page supplies the selected tile,
				// so every page needs at least one button.
				if (m_dropDown.value > m_tileOptionsPagesList.Count - 1)
				{
					Debug.LogError("DropDown value over");
					return;
				}
				// 关闭当前激活的图块页
				m_tileOptionsPagesList[m_currentActiveTileOptionsPageInex].SetActive(false);
				// 打开新的图块页
				m_tileOptionsPagesList[m_dropDown.value].SetActive(true);
				// 设置页面大小
				m_tileOptions.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, m_tileOptionsPagesList[m_dropDown.value].GetComponent<RectTransform>().sizeDelta.y);
				// 更新索引
				m_currentActiveTileOptionsPageInex = m_dropDown.value;
				// 获取图块并设置进备选
				m_mapEditor.SetSelectTile(
					m_mapEditor.m_tileSetManager.m_tileSetArray[m_currentActiveTileOptionsPageInex],
					m_tileOptionsPagesList[m_currentActiveTileOptionsPageInex].transform.GetChild(0).GetComponent<Button>().targetGraphic.transform.GetComponent<Image>().sprite,
					true, true
					);
			}
		}

		// 设置图块集选项框选中值
		public bool SetDropDownValue(TileSet _tileSet)
		{
			// A match moves the page and the dropdown and returns true; no match changes nothing
			// and returns false. The callback flag is left false afterwards, so later dropdown
			// changes do nothing until something sets it to true again.
			for (int i = 0; i < m_mapEditor.m_tileSetManager.m_tileSetArray.Length; i++)
			{
				// 找到对应图块集
				if (m_mapEditor.m_tileSetManager.m_tileSetArray[i] == _tileSet)
				{
					// 关闭当前激活的图块页
					m_tileOptionsPagesList[m_currentActiveTileOptionsPageInex].SetActive(false);
					// 打开新的图块页
					m_tileOptionsPagesList[i].SetActive(true);
					// 设置为不触发回调事件
					m_isTrggerDropDownValueChangeEvent = false;
					// 设置下拉列表选中值
					m_dropDown.value = i;
					// 更新索引
					m_currentActiveTileOptionsPageInex = i;
					return true;
				}
			}
			return false;
		}

		// 初始化图块窗口[根据图块集数据创建出对应的下拉菜单选项和按钮]
		private void InitTileWindow()
		{
			// 创建下拉菜单选项数据列表
			m_dropDownOptionDataList = new List<Dropdown.OptionData>();
			// 创建图块页对象列表
			m_tileOptionsPagesList = new List<GameObject>();
			// Option, page and list entry are added in the same pass, which keeps their indices
			// equal to the tile set array's.
			foreach (TileSet tileSet in m_mapEditor.m_tileSetManager.m_tileSetArray)
			{
				// 创建对应的下拉菜单选项数据
				m_dropDownOptionDataList.Add(new Dropdown.OptionData(tileSet.name));
				// 创建对应图块集的图块页对象
				GameObject tileOptionsPageObject = Instantiate(m_tileOptionsPage, m_tileOptions.transform.position, Quaternion.identity, m_tileOptions.transform);
				tileOptionsPageObject.name = "Page_" + tileSet.name;
				// 图块页百分比尺寸
				int size = 5;
				// 获得图块集的所有精灵
				List<Sprite> sprites = m_mapEditor.m_tileSetManager.GetSpritesInTileSet(tileSet);

				// The comparer only narrows string.CompareTo to -1, 0 or 1, so buttons follow the
				// sprite names in the current culture's order.
				sprites.Sort(delegate (Sprite left, Sprite right) {
					int i = left.name.CompareTo(right.name);
					if (i > 0)
					{
						return 1;
					}
					else if (i == 0)
					{
						return 0;
					}
					return -1;
				});

				// Each pass has its own sprite variable, and the listener also captures the outer
				// pass's tileSet, so every button selects its own sprite.
				foreach (Sprite sprite in sprites)
				{
					// Sprites whose name has no underscore get no button and don't count toward
					// the page height.
					if (!sprite.name.Contains("_"))
					{
						continue;
					}
					// size starts at 5 and gains 1 per button. Page height is size times 20 with a
					// floor of 916, so 30 buttons give 700 and stay at 916, while 50 give 1100.
					size++;
					// This renames the sprite object itself, so the button and the sprite share
					// the name without the suffix.
					sprite.name = sprite.name.Replace("(Clone)", string.Empty);
					// 为每个精灵创建对应的图块按钮
					GameObject tileButtonObject = Instantiate(m_tileButton, tileOptionsPageObject.transform);
					tileButtonObject.name = sprite.name;
					// 获取目标精灵的GameObject
					Transform targetTransform = tileButtonObject.GetComponent<Button>().targetGraphic.transform;
					// 设置此图块按钮的精灵
					targetTransform.GetComponentInChildren<Image>().sprite = sprite;
					// The longer side is scaled to 80 and the other keeps the ratio: bounds of 2
					// by 1 give an image 80 wide and 40 high.
					float longerSide = sprite.bounds.size.x > sprite.bounds.size.y ? sprite.bounds.size.x : sprite.bounds.size.y;
					targetTransform.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sprite.bounds.size.x / longerSide * 80);
					targetTransform.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, sprite.bounds.size.y / longerSide * 80);
					// 添加按钮点击事件监听器
					tileButtonObject.GetComponent<Button>().onClick.AddListener(() => m_mapEditor.SetSelectTile(tileSet, sprite, true, true));
				}
				// 设置页面大小
				tileOptionsPageObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, size * 100 / 5 > 916 ? size * 100 / 5 : 916);
				// 添加此图块页至对象集
				m_tileOptionsPagesList.Add(tileOptionsPageObject);
				// 关闭图块页
				tileOptionsPageObject.SetActive(false);
			}
			// 添加下拉菜单选项数据列表至下拉菜单
			m_dropDown.GetComponent<Dropdown>().AddOptions(m_dropDownOptionDataList);
			// 打开第一个图块页
			m_tileOptionsPagesList[0].SetActive(true);
			// 设置页面大小
			m_tileOptions.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, m_tileOptionsPagesList[0].GetComponent<RectTransform>().sizeDelta.y);
		}

		// 初始化建筑类型数据
		private void InitBuildingTypeName()
		{
			// 选项列表
			List<Dropdown.OptionData> optionsList = new List<Dropdown.OptionData>();
			// 默认值
			m_buildingTypeNameDictionary = new Dictionary<BuildingType, string>();
			// Labels reach the dropdown in this order, and SetMapType and
			// SetBuildingTypeDropDownValue convert directly between dropdown index and
			// BuildingType value, so this order decides which label stands for which type.
			m_buildingTypeNameDictionary.Add(BuildingType.Default, "默认");
			m_buildingTypeNameDictionary.Add(BuildingType.Common_Store, "公共-商店");
			m_buildingTypeNameDictionary.Add(BuildingType.Common_O2HeresyPoint, "公共-氧气神教窝点");
			m_buildingTypeNameDictionary.Add(BuildingType.Common_SpearManRoom, "公共-长枪兵房间");
			m_buildingTypeNameDictionary.Add(BuildingType.Village_Residence, "有氧村-住宅");
			m_buildingTypeNameDictionary.Add(BuildingType.Village_Tavern, "有氧村-酒馆");
			m_buildingTypeNameDictionary.Add(BuildingType.Village_Hospital, "有氧村-医院");
			m_buildingTypeNameDictionary.Add(BuildingType.Village_PoliceStation, "有氧村-警察局");
			m_buildingTypeNameDictionary.Add(BuildingType.Village_Granary, "有氧村-粮仓");
			m_buildingTypeNameDictionary.Add(BuildingType.Village_BossRoom, "有氧村-BOSS");
			m_buildingTypeNameDictionary.Add(BuildingType.IndustrialArea_Residence, "工业区-住宅");
			// 遍历值
			foreach (string item in m_buildingTypeNameDictionary.Values)
			{
				optionsList.Add(new Dropdown.OptionData(item));
			}
			// 添加到选项
			m_customBuildingTypeDropDownGameObject.GetComponent<Dropdown>().AddOptions(optionsList);
		}

		// 设置地图类型
		private void SetMapType()
		{
			// 记录上一场景类型
			m_lastMapType = m_mapType;
			// 记录上一建筑类型
			m_lastBuildingType = m_buildingType;
			// 设置场景类型
			switch (m_customMapTypeDropDown.value)
			{
				// 场景
				case 0:
					// Scene resets the building type to Default. A dropdown value other than 0 or
					// 1 keeps the current types, though the previous ones are still overwritten
					// with them.
					m_mapType = MapType.Scene;
					// 设置空建筑
					m_buildingType = BuildingType.Default;
					break;
				// 建筑
				case 1:
					m_mapType = MapType.Building;
					// 设置建筑
					m_buildingType = (BuildingType)m_customBuildingTypeDropDownGameObject.GetComponent<Dropdown>().value;
					break;
			}
		}

		// 获取建筑类型所对应的名字
		private string GetBuildingTypeName(BuildingType _buildingType)
		{
			// The placeholder stays when a type has no label.
			string buildingName = "未知预制类型";
			if (m_buildingTypeNameDictionary.ContainsKey(_buildingType))
			{
				m_buildingTypeNameDictionary.TryGetValue(_buildingType, out buildingName);
			}
			return buildingName;
		}

		// 压入读取地图缓存至撤销栈
		private void PushLoadMapCacheInUndoStack(BackgroundObjectInfo[,] _backgroundObjectInfoArray, List<LORLEDOR_Object> _staticObjectList, List<LORLEDOR_Object> _dynamicObjectList, int _mapWidth, int _mapHeight)
		{
			// 复制列表
			List<LORLEDOR_Object> backgroundObjectinfoList = new List<LORLEDOR_Object>();
			List<LORLEDOR_Object> staticObjectList = new List<LORLEDOR_Object>();
			List<LORLEDOR_Object> dynamicObjectList = new List<LORLEDOR_Object>();
			// 遍历背景对象
			for (int i = 0; i < _mapWidth; i++)
			{
				for (int j = 0; j < _mapHeight; j++)
				{
					BackgroundObjectInfo tmpBackgroudObjectInfo = _backgroundObjectInfoArray[i, j];
					// Each cell holds a chain of background infos linked by m_next; every link
					// goes into one flat list.
					while (null != tmpBackgroudObjectInfo)
					{
						backgroundObjectinfoList.Add(tmpBackgroudObjectInfo.m_backgroundObject);
						tmpBackgroudObjectInfo = tmpBackgroudObjectInfo.m_next;
					}
				}
			}
			// 遍历静态物体
			foreach (LORLEDOR_Object tmpStaticObject in _staticObjectList)
			{
				// New lists are built so later changes to the editor's lists don't alter the undo
				// entry; the objects themselves are shared.
				staticObjectList.Add(tmpStaticObject);
			}
			// 遍历动态物体
			foreach (LORLEDOR_Object tmpDynamicObject in _dynamicObjectList)
			{
				dynamicObjectList.Add(tmpDynamicObject);
			}
			// 压入读取地图操作栈
			m_mapEditor.m_cacheManager.PushUndoOperationStack(new Operation_Load(m_lastMapType, m_mapType, m_lastBuildingType, m_buildingType, backgroundObjectinfoList, staticObjectList, dynamicObjectList));
		}

		// 初始化浏览窗口
		private void InitBrowseWindow(List<string> _buildingPrefabStr)
		{
			// A null or empty list returns before the old entries are removed, so the window keeps
			// what it showed before.
			if (null == _buildingPrefabStr || 0 == _buildingPrefabStr.Count)
			{
				return;
			}
			// 遍历如下，_buildpath：建筑类型@宽@高@编号
			// 获取滚动矩形的大小
			RectTransform browserScrollView = m_browseWindow.GetComponent<ScrollRect>().content;
			// 删除浏览界面的所有子物体
			for (int i = 0; i < browserScrollView.childCount;)
			{
				// The index never advances: DestroyImmediate removes the child at once, so child 0
				// is always the next one until childCount reaches 0.
				DestroyImmediate(browserScrollView.GetChild(i).gameObject);
			}
			// 遍历路径
			foreach (string tmpStr in _buildingPrefabStr)
			{
				// 创建浏览建筑选项实例
				GameObject tmp = Instantiate(m_browseBuildingOption, browserScrollView);
				// Example: "Common_Store@12@10@1" gives type Common_Store, a 12 by 10 size, number
				// 1 and the label "公共-商店 12×10 1". A type name Enum.Parse does not know throws.
				string[] tmpInfo = tmpStr.Split('@');
				// 获取建筑类型
				BuildingType buildingType = (BuildingType)System.Enum.Parse(typeof(BuildingType), tmpInfo[0]);
				// 获取建筑宽度
				int width = System.Convert.ToInt32(tmpInfo[1]);
				// 获取建筑高度
				int height = System.Convert.ToInt32(tmpInfo[2]);
				// 获取建筑编号
				int buildingIndex = System.Convert.ToInt32(tmpInfo[3]);
				// 获取建筑类型名称
				string buildingName;
				m_buildingTypeNameDictionary.TryGetValue((BuildingType)System.Enum.Parse(typeof(BuildingType), tmpInfo[0]), out buildingName);
				// 获取预览图标题
				tmp.GetComponentInChildren<Text>().text = buildingName + " " + tmpInfo[1] + "×" + tmpInfo[2] + " " + tmpInfo[3];
				// 点击事件
				tmp.GetComponent<Button>().onClick.AddListener(delegate
				{
					// 改变大小并加载
					m_mapEditor.m_cacheManager.PushUndoOperationStack(new Operation_ChangeMapSize(m_mapEditor.m_mapWidth, m_mapEditor.m_mapHeight, width, height, m_mapEditor.ResizeMap(width, height, true)));
					// The resize and its undo entry come before the load and stay in place if the
					// load fails. Each entry's listener keeps its own width, height, type and
					// number.
					m_mapEditor.CleanMapIfBuilded();
					// Numbers are shown starting at 1 while the load index starts at 0, hence the -1.
					if(FileEvent.Success == m_mapEditor.m_saveAndLoadManager.LoadMap(MapType.Building, m_mapEditor.m_saveAndLoadManager.m_mapDefaultName, out m_mapEditor.m_backgroundObjectInfoArray, out m_mapEditor.m_staticObjectList, out m_mapEditor.m_dynamicObjectList, out m_mapEditor.m_recordList,
						ref width, ref height, buildingType, buildingIndex - 1))
					{
						// 设置建筑类型菜单
						SetBuildingTypeDropDownValue(buildingType);
						// 关闭浏览窗口
						m_browseWindow.SetActive(false);
						// 压入读取地图操作缓存
						PushLoadMapCacheInUndoStack(m_mapEditor.m_backgroundObjectInfoArray, m_mapEditor.m_staticObjectList, m_mapEditor.m_dynamicObjectList, m_mapEditor.m_mapWidth, m_mapEditor.m_mapHeight);
					}
					else
					{
						Debug.LogError("Cant load building");
					}
				});
			}
		}
	}
}
