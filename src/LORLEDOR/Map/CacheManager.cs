/*
 * Keeps a bounded history of map-editor operations on two stacks and replays them backward or
 * forward against the map editor singleton. A new action enters through PushUndoOperationStack,
 * which empties the redo stack. Undo pops an operation, inverts it by drawing or erasing the tile
 * objects it recorded, and pushes it onto the redo stack. Redo applies the same operation forward
 * and moves it back onto the undo stack. Tile objects recorded by operations are kept alive
 * through a reference count. When an operation leaves the history for good, DestoryEditorOperation
 * lowers the count of each recorded object, and an object is destroyed once it is inactive and no
 * longer counted. Init must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using DG.Tweening;
using System;
using System.Linq;

namespace Multiverse.LORLEDOR.Map
{
    /// <summary>
    /// Both stack fields and the cached editor stay unassigned until Init runs with the editor in
    /// edit pattern. Every public method below reads the stacks without a null check, so they are
    /// only usable after that.
    /// </summary>
    public class CacheManager : MonoBehaviour
    {
        /// <summary>
        /// Undo操作栈
        /// </summary>
        public LinkedListStack<EditorOperation> m_undoOperationLinkedListStack;
        /// <summary>
        /// Redo操作栈
        /// </summary>
        public LinkedListStack<EditorOperation> m_redoOperationLinkedListStack;
        /// <summary>
        /// 地图编辑器
        /// </summary>
        private MapEditor m_mapEditor;

        /// <summary>
        /// Does no setup. All state is assigned in Init, because the stacks depend on the editor
        /// singleton's mode.
        /// </summary>
        public CacheManager()
        {
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Outside edit pattern nothing is created, so the undo and redo stacks stay null and
            // any push, Undo or Redo would fail on them.
            if (MapEditor.Instance.m_editPattern)
            {
                // Both stacks are created with 10 as their constructor argument.
                // PushUndoOperationStack tests IsFull against the undo stack, so that stack holds
                // a bounded history.
                m_undoOperationLinkedListStack = new LinkedListStack<EditorOperation>(10);
                m_redoOperationLinkedListStack = new LinkedListStack<EditorOperation>(10);

                // The singleton is cached only once, so calling Init again rebuilds both stacks
                // (dropping their contents) but keeps the same editor reference.
                if (null == m_mapEditor)
                {
                    m_mapEditor = MapEditor.Instance;
                }
            }
        }

        /// <summary>
        /// 压入一个操作
        /// </summary>
        public void PushUndoOperationStack(EditorOperation _undoEditorOperation)
        {
            // When the undo stack reports full, the operation it exposes as First has its object
            // references released before the new operation is pushed. Any tile object that is
            // inactive and reaches a count of zero is destroyed here.
            if (m_undoOperationLinkedListStack.IsFull())
            {
                DestoryEditorOperation(m_undoOperationLinkedListStack.First);
            }

            // The new operation goes on top of the undo stack before the redo history is
            // discarded, so it is the next one Undo will pop.
            m_undoOperationLinkedListStack.Push(_undoEditorOperation);
            // Recording a fresh action makes every pending redo invalid, because those operations
            // were built against the map state that existed before this action.
            if (m_redoOperationLinkedListStack.Count > 0)
            {
                // Clear empties the redo stack and hands back its former entries, so each one can
                // still have its object references released.
                List<EditorOperation> temp = m_redoOperationLinkedListStack.Clear();
                foreach (EditorOperation _editorOperation in temp)
                {
                    // Each discarded redo operation gives up its references. Objects that existed
                    // only because an undone operation still held them can be destroyed at this
                    // point.
                    DestoryEditorOperation(_editorOperation);
                }
            }
        }

        /// <summary>
        /// Used to put an operation straight onto the redo stack. Unlike the undo push, there is no
        /// capacity check and no clearing of the other stack.
        /// </summary>
        public void PushRedoOperationStack(EditorOperation _redoEditorOperation)
        {
            m_redoOperationLinkedListStack.Push(_redoEditorOperation);
        }

        /// <summary>
        /// 退回一步
        /// </summary>
        public void Undo()
        {
            // An empty history is a silent no-op, not an error.
            if (0 == m_undoOperationLinkedListStack.Count)
                return;
            EditorOperation _editorOperation = m_undoOperationLinkedListStack.Pop();
            // A null entry is logged and dropped. It is neither replayed nor pushed onto the redo
            // stack.
            if (null == _editorOperation)
            {
                Debug.LogError("Empty undo stack value");
                return;
            }

            // Each branch casts to the concrete operation type matching the enum tag. The tag and
            // the runtime type must agree, or the cast result is null and the field access throws.
            if (EditorOperationEnum.Draw == _editorOperation.m_editorOperation)
            {
                Operation_Draw operation_Draw = _editorOperation as Operation_Draw;
                // The Unity boolean test is false both for null and for an object that has already
                // been destroyed, so a destroyed drawn tile is logged rather than erased.
                if (operation_Draw.m_newObj)
                {
                    TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(operation_Draw.m_newObj.m_spriteName);
                    // The newly drawn tile is erased on the layer chosen by its own tile set,
                    // which is found from its sprite name.
                    m_mapEditor.m_drawFunctionality.EraseTile_Cache(operation_Draw.m_newObj, operation_Draw.m_pos, m_mapEditor.m_layerManager.GetLayerInfo(tileSet));
                    // A draw may have replaced an existing tile at the same position. If so, that
                    // tile is drawn back at the recorded position on its own layer.
                    if (operation_Draw.m_deleteObj)
                    {
                        TileSet deleteTileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(operation_Draw.m_deleteObj.m_spriteName);
                        m_mapEditor.m_drawFunctionality.DrawTile_Cache(operation_Draw.m_deleteObj, operation_Draw.m_pos, m_mapEditor.m_layerManager.GetLayerInfo(deleteTileSet));
                    }
                }
                else
                {
                    Debug.LogError("Error undo draw");
                }
            }
            else if (EditorOperationEnum.Fill == _editorOperation.m_editorOperation)
            {
                Operation_Fill operation_Fill = _editorOperation as Operation_Fill;
                // The layer is taken from the first new object only, so every object in the fill
                // is erased on that one layer.
                if (operation_Fill.m_newObjList.Count > 0)
                {
                    TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(operation_Fill.m_newObjList[0].m_spriteName);
                    // The list overload of EraseTile_Cache removes all filled tiles in one call.
                    m_mapEditor.m_drawFunctionality.EraseTile_Cache(operation_Fill.m_newObjList, m_mapEditor.m_layerManager.GetLayerInfo(tileSet));
                    // After the new tiles are erased, the tiles the fill replaced are put back.
                    // The list is passed by ref, so FillTile_Cache can rewrite the operation's
                    // stored list.
                    m_mapEditor.m_drawFunctionality.FillTile_Cache(ref operation_Fill.m_deleteObjList);
                }
                else
                {
                    Debug.LogError("Error undo fill ");
                }
            }
            else if (EditorOperationEnum.Delete == _editorOperation.m_editorOperation)
            {
                Operation_Delete operation_Delete = _editorOperation as Operation_Delete;
                // A single delete is undone by drawing the recorded tile again at its stored
                // position, not at its transform position.
                if (operation_Delete.m_deleteObj)
                {
                    TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(operation_Delete.m_deleteObj.m_spriteName);
                    m_mapEditor.m_drawFunctionality.DrawTile_Cache(operation_Delete.m_deleteObj, operation_Delete.m_pos, m_mapEditor.m_layerManager.GetLayerInfo(tileSet));
                }
                else
                {
                    Debug.LogError("Error undo delete");
                }
            }
            else if (EditorOperationEnum.DeleteMulti == _editorOperation.m_editorOperation)
            {
                Operation_DeleteMulti operation_DeleteMulti = _editorOperation as Operation_DeleteMulti;
                if (operation_DeleteMulti.m_deleteObjList.Count > 0)
                {
                    // All objects in a multi-delete share the layer of the first one. An empty
                    // list is logged instead of redrawn.
                    TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(operation_DeleteMulti.m_deleteObjList[0].m_spriteName);
                    LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);
                    foreach (LORLEDOR_Object _object in operation_DeleteMulti.m_deleteObjList)
                    {
                        // Each object is redrawn at its own transform position. This relies on the
                        // recorded object keeping its transform while it sits erased in the cache.
                        m_mapEditor.m_drawFunctionality.DrawTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }
                else
                {
                    Debug.LogError("Error undo deletemulti ");
                }
            }
            else if (EditorOperationEnum.Draw_Wall == _editorOperation.m_editorOperation)
            {
                Operation_Draw_Wall operation_Draw_Wall = _editorOperation as Operation_Draw_Wall;
                // The wall branches read index 0 without checking the count, and they use that
                // object's layer for both the delete list and the new list.
                TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(operation_Draw_Wall.m_newObjList[0].m_spriteName);
                LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);

                // Undo restores the replaced walls first and removes the new ones second. Redo
                // uses the opposite order, so any change to one order should be mirrored in the
                // other.
                foreach (LORLEDOR_Object _object in operation_Draw_Wall.m_deleteObjList)
                {
                    // Entries that are null or already destroyed are skipped, so a wall list may
                    // contain such gaps.
                    if (_object)
                    {
                        m_mapEditor.m_drawFunctionality.DrawTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }

                foreach (LORLEDOR_Object _object in operation_Draw_Wall.m_newObjList)
                {
                    if (_object)
                    {
                        m_mapEditor.m_drawFunctionality.EraseTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }
            }
            else if (EditorOperationEnum.Fill_Wall == _editorOperation.m_editorOperation)
            {
                Operation_Fill_Wall operation_Fill_Wall = _editorOperation as Operation_Fill_Wall;
                // Fill_Wall follows the same restore-then-erase pattern as Draw_Wall, with the
                // layer taken from the first new object.
                TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(operation_Fill_Wall.m_newObjList[0].m_spriteName);
                LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);

                foreach (LORLEDOR_Object _object in operation_Fill_Wall.m_deleteObjList)
                {
                    if (_object)
                    {
                        m_mapEditor.m_drawFunctionality.DrawTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }

                foreach (LORLEDOR_Object _object in operation_Fill_Wall.m_newObjList)
                {
                    if (_object)
                    {
                        m_mapEditor.m_drawFunctionality.EraseTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }
            }
            else if (EditorOperationEnum.Delete_Wall == _editorOperation.m_editorOperation)
            {
                Operation_Delete_Wall operation_Delete_Wall = _editorOperation as Operation_Delete_Wall;
                // The delete-wall branches take the layer from the first deleted object instead of
                // the first new one. They still redraw deleted walls before erasing any walls the
                // operation created.
                TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(operation_Delete_Wall.m_deleteObjList[0].m_spriteName);
                LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);

                foreach (LORLEDOR_Object _object in operation_Delete_Wall.m_deleteObjList)
                {
                    if (_object)
                    {
                        m_mapEditor.m_drawFunctionality.DrawTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }

                foreach (LORLEDOR_Object _object in operation_Delete_Wall.m_newObjList)
                {
                    if (_object)
                    {
                        m_mapEditor.m_drawFunctionality.EraseTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }
            }
            else if (EditorOperationEnum.DeleteMulti_Wall == _editorOperation.m_editorOperation)
            {
                Operation_DeleteMulti_Wall operation_DeleteMulti_Wall = _editorOperation as Operation_DeleteMulti_Wall;
                // Same pattern as Delete_Wall, with the layer read from the first entry of the
                // delete list.
                TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(operation_DeleteMulti_Wall.m_deleteObjList[0].m_spriteName);
                LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);

                foreach (LORLEDOR_Object _object in operation_DeleteMulti_Wall.m_deleteObjList)
                {
                    if (_object)
                    {
                        m_mapEditor.m_drawFunctionality.DrawTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }

                foreach (LORLEDOR_Object _object in operation_DeleteMulti_Wall.m_newObjList)
                {
                    if (_object)
                    {
                        m_mapEditor.m_drawFunctionality.EraseTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }
            }
            else if (EditorOperationEnum.Move == _editorOperation.m_editorOperation)
            {
                Operation_Move operation_Move = _editorOperation as Operation_Move;
                Vector3 offsetPos = Vector3.zero;
                // The undo offset is the opposite of the redo offset for the same direction. For
                // example, an N move undoes with z -0.5 and redoes with z +0.5, so an object at z
                // 2.5 goes to 2.0 on undo and back to 2.5 on redo.
                switch (operation_Move.m_direction)
                {
                    case LocateDirection.N:
                        {
                            offsetPos.z = -0.5f;
                            break;
                        }
                    case LocateDirection.S:
                        {
                            offsetPos.z = 0.5f;
                            break;
                        }
                    case LocateDirection.W:
                        {
                            offsetPos.x = 0.5f;
                            break;
                        }
                    case LocateDirection.E:
                        {
                            offsetPos.x = -0.5f;
                            break;
                        }
                    // For an unknown direction the offset stays Vector3.zero. The objects are
                    // still passed to MoveTile, so they do not move.
                    default:
                        {
                            Debug.LogError("Error move direction");
                            break;
                        }
                }

                // Each moved object is shifted by the same half-unit offset through MoveTile, not
                // erased and redrawn.
                foreach (LORLEDOR_Object _object in operation_Move.m_objectList)
                {
                    m_mapEditor.m_drawFunctionality.MoveTile(_object, offsetPos);
                }
            }
            else if (EditorOperationEnum.Clean == _editorOperation.m_editorOperation)
            {
                Operation_Clean operation_Clean = _editorOperation as Operation_Clean;

                // Undoing a clean redraws all three recorded lists: background, static and
                // dynamic. Unlike multi-delete, each object looks up its own tile set and layer,
                // so mixed layers are restored correctly.
                if (operation_Clean.m_cleanBackgroundObjectList.Count > 0)
                {
                    foreach (LORLEDOR_Object _object in operation_Clean.m_cleanBackgroundObjectList)
                    {
                        TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(_object.m_spriteName);
                        LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);
                        m_mapEditor.m_drawFunctionality.DrawTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }

                if (operation_Clean.m_cleanStaticObjectList.Count > 0)
                {
                    foreach (LORLEDOR_Object _object in operation_Clean.m_cleanStaticObjectList)
                    {
                        TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(_object.m_spriteName);
                        LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);
                        m_mapEditor.m_drawFunctionality.DrawTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }

                if (operation_Clean.m_cleanDynamicObjectList.Count > 0)
                {
                    foreach (LORLEDOR_Object _object in operation_Clean.m_cleanDynamicObjectList)
                    {
                        TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(_object.m_spriteName);
                        LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);
                        m_mapEditor.m_drawFunctionality.DrawTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }
            }
            else if (EditorOperationEnum.Load == _editorOperation.m_editorOperation)
            {
                Operation_Load operation_Load = _editorOperation as Operation_Load;

                // Undoing a load erases every object the load created, in the same three groups.
                // Each object uses its own layer.
                if (operation_Load.m_loadMapBackgroundObjectList.Count > 0)
                {
                    foreach (LORLEDOR_Object _object in operation_Load.m_loadMapBackgroundObjectList)
                    {
                        TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(_object.m_spriteName);
                        LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);
                        m_mapEditor.m_drawFunctionality.EraseTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }

                if (operation_Load.m_loadMapStaticObjectList.Count > 0)
                {
                    foreach (LORLEDOR_Object _object in operation_Load.m_loadMapStaticObjectList)
                    {
                        TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(_object.m_spriteName);
                        LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);
                        m_mapEditor.m_drawFunctionality.EraseTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }

                if (operation_Load.m_loadMapDynamicObjectList.Count > 0)
                {
                    foreach (LORLEDOR_Object _object in operation_Load.m_loadMapDynamicObjectList)
                    {
                        TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(_object.m_spriteName);
                        LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);
                        m_mapEditor.m_drawFunctionality.EraseTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }

                // The map-type and building-type dropdowns are set back to the values stored from
                // before the load.
                m_mapEditor.m_userInterfaceManager.SetMapTypeDropDownValue(operation_Load.m_preMapType);
                m_mapEditor.m_userInterfaceManager.SetBuildingTypeDropDownValue(operation_Load.m_preBuildingType);
            }
            else if (_editorOperation.m_editorOperation == EditorOperationEnum.ChangeTile)
            {
                Operation_ChangeTile operation_ChangeTile = _editorOperation as Operation_ChangeTile;

                // The tile-set dropdown is touched only when the selection crossed tile sets.
                // Within one tile set, only the selected sprite changes.
                if (operation_ChangeTile.m_preTileSet != operation_ChangeTile.m_postTileSet)
                {
                    m_mapEditor.m_userInterfaceManager.SetDropDownValue(operation_ChangeTile.m_preTileSet);
                    // The flag is set after SetDropDownValue has run, so it is true when
                    // SetSelectTile is called next.
                    m_mapEditor.m_userInterfaceManager.m_isTrggerDropDownValueChangeEvent = true;
                }

                // The previous tile set and sprite are reselected with flags true and false, the
                // same pair Redo passes.
                m_mapEditor.SetSelectTile(operation_ChangeTile.m_preTileSet, operation_ChangeTile.m_preSprite, true, false);
            }
            else if (_editorOperation.m_editorOperation == EditorOperationEnum.ChangeMapSize)
            {
                Operation_ChangeMapSize operation_ChangeMapSize = _editorOperation as Operation_ChangeMapSize;
                // The map is resized back to its previous dimensions, passing false, before any
                // tile is redrawn. The objects that the resize removed are then placed on a map
                // that already has its former size.
                m_mapEditor.ResizeMap(operation_ChangeMapSize.m_preMapWidth, operation_ChangeMapSize.m_preMapHeight, false);

                // These are the objects the resize removed. Each one is drawn again at its
                // transform position on its own layer.
                foreach (LORLEDOR_Object _object in operation_ChangeMapSize.m_deleteObjectList)
                {
                    TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(_object.m_spriteName);
                    LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);
                    m_mapEditor.m_drawFunctionality.DrawTile_Cache(_object, _object.transform.position, layerInfo);
                }

                // The size input field is updated last, so the UI shows the restored width and
                // height.
                m_mapEditor.m_userInterfaceManager.SetCustomMapSizeInputField(operation_ChangeMapSize.m_preMapWidth, operation_ChangeMapSize.m_preMapHeight);
            }
            else
            {
                // An unrecognised tag is only logged. The operation still falls through to the
                // push below.
                Debug.LogError("Error operation:" + _editorOperation.m_editorOperation);
            }

            // Every operation that was popped and was not null reaches the redo stack, including
            // ones whose branch logged an error, so the two stacks keep the same total of
            // operations.
            m_redoOperationLinkedListStack.Push(_editorOperation);
        }

        /// <summary>
        /// 恢复一步
        /// </summary>
        public void Redo()
        {
            // Redo mirrors Undo. It applies the recorded change forward and then returns the
            // operation to the undo stack.
            if (0 == m_redoOperationLinkedListStack.Count)
                return;
            EditorOperation _editorOperation = m_redoOperationLinkedListStack.Pop();
            if (null == _editorOperation)
            {
                Debug.LogError("Empty redo stack value");
                return;
            }

            if (EditorOperationEnum.Draw == _editorOperation.m_editorOperation)
            {
                Operation_Draw operation_Draw = _editorOperation as Operation_Draw;
                if (operation_Draw.m_newObj)
                {
                    TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(operation_Draw.m_newObj.m_spriteName);
                    // Redoing a draw only redraws the new tile. The tile it replaced is not erased
                    // here.
                    m_mapEditor.m_drawFunctionality.DrawTile_Cache(operation_Draw.m_newObj, operation_Draw.m_pos, m_mapEditor.m_layerManager.GetLayerInfo(tileSet));
                }
                else
                {
                    Debug.LogError("Error draw");
                }
            }
            else if (EditorOperationEnum.Fill == _editorOperation.m_editorOperation)
            {
                Operation_Fill operation_Fill = _editorOperation as Operation_Fill;
                if (operation_Fill.m_newObjList.Count > 0)
                {
                    // The same filled objects are drawn again through the by-ref list overload, so
                    // FillTile_Cache can rewrite the stored list for the next undo.
                    m_mapEditor.m_drawFunctionality.FillTile_Cache(ref operation_Fill.m_newObjList);
                }
                else
                {
                    Debug.LogError("Error undo fill ");
                }
            }
            else if (EditorOperationEnum.Delete == _editorOperation.m_editorOperation)
            {
                Operation_Delete operation_Delete = _editorOperation as Operation_Delete;
                if (operation_Delete.m_deleteObj)
                {
                    TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(operation_Delete.m_deleteObj.m_spriteName);
                    // This branch calls EraseTile instead of the EraseTile_Cache that the other
                    // erase paths use, and it erases at the stored position.
                    m_mapEditor.m_drawFunctionality.EraseTile(operation_Delete.m_deleteObj, operation_Delete.m_pos, m_mapEditor.m_layerManager.GetLayerInfo(tileSet));
                }
                else
                {
                    Debug.LogError("Error undo delete");
                }
            }
            else if (EditorOperationEnum.DeleteMulti == _editorOperation.m_editorOperation)
            {
                Operation_DeleteMulti operation_DeleteMulti = _editorOperation as Operation_DeleteMulti;
                if (operation_DeleteMulti.m_deleteObjList.Count > 0)
                {
                    TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(operation_DeleteMulti.m_deleteObjList[0].m_spriteName);
                    LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);
                    foreach (LORLEDOR_Object _object in operation_DeleteMulti.m_deleteObjList)
                    {
                        // Each object in the multi-delete is erased again at its transform
                        // position, all on the layer of the first entry.
                        m_mapEditor.m_drawFunctionality.EraseTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }
                else
                {
                    Debug.LogError("Error undo deletemulti ");
                }
            }
            else if (EditorOperationEnum.Draw_Wall == _editorOperation.m_editorOperation)
            {
                Operation_Draw_Wall operation_Draw_Wall = _editorOperation as Operation_Draw_Wall;
                TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(operation_Draw_Wall.m_newObjList[0].m_spriteName);
                LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);

                // Redo draws the new walls first and then erases the walls they replaced, the
                // reverse of Undo's order.
                foreach (LORLEDOR_Object _object in operation_Draw_Wall.m_newObjList)
                {
                    if (_object)
                    {
                        m_mapEditor.m_drawFunctionality.DrawTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }

                foreach (LORLEDOR_Object _object in operation_Draw_Wall.m_deleteObjList)
                {
                    if (_object)
                    {
                        m_mapEditor.m_drawFunctionality.EraseTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }
            }
            else if (EditorOperationEnum.Fill_Wall == _editorOperation.m_editorOperation)
            {
                Operation_Fill_Wall operation_Fill_Wall = _editorOperation as Operation_Fill_Wall;
                TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(operation_Fill_Wall.m_newObjList[0].m_spriteName);
                LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);

                // Fill_Wall forward: the new walls are drawn back, then the replaced walls are
                // erased, with the layer taken from the first new object.
                foreach (LORLEDOR_Object _object in operation_Fill_Wall.m_newObjList)
                {
                    if (_object)
                    {
                        m_mapEditor.m_drawFunctionality.DrawTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }

                foreach (LORLEDOR_Object _object in operation_Fill_Wall.m_deleteObjList)
                {
                    if (_object)
                    {
                        m_mapEditor.m_drawFunctionality.EraseTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }
            }
            else if (EditorOperationEnum.Delete_Wall == _editorOperation.m_editorOperation)
            {
                Operation_Delete_Wall operation_Delete_Wall = _editorOperation as Operation_Delete_Wall;
                TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(operation_Delete_Wall.m_deleteObjList[0].m_spriteName);
                LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);

                // Delete_Wall forward: any walls the operation created are drawn, then the deleted
                // walls are erased again.
                foreach (LORLEDOR_Object _object in operation_Delete_Wall.m_newObjList)
                {
                    if (_object)
                    {
                        m_mapEditor.m_drawFunctionality.DrawTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }

                foreach (LORLEDOR_Object _object in operation_Delete_Wall.m_deleteObjList)
                {
                    if (_object)
                    {
                        m_mapEditor.m_drawFunctionality.EraseTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }
            }
            else if (EditorOperationEnum.DeleteMulti_Wall == _editorOperation.m_editorOperation)
            {
                Operation_DeleteMulti_Wall operation_DeleteMulti_Wall = _editorOperation as Operation_DeleteMulti_Wall;
                TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(operation_DeleteMulti_Wall.m_deleteObjList[0].m_spriteName);
                LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);

                // Same forward order for DeleteMulti_Wall, with the layer read from the first
                // deleted object.
                foreach (LORLEDOR_Object _object in operation_DeleteMulti_Wall.m_newObjList)
                {
                    if (_object)
                    {
                        m_mapEditor.m_drawFunctionality.DrawTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }

                foreach (LORLEDOR_Object _object in operation_DeleteMulti_Wall.m_deleteObjList)
                {
                    if (_object)
                    {
                        m_mapEditor.m_drawFunctionality.EraseTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }
            }
            else if (EditorOperationEnum.Move == _editorOperation.m_editorOperation)
            {
                Operation_Move operation_Move = _editorOperation as Operation_Move;
                Vector3 offsetPos = Vector3.zero;
                // The offsets here are the forward ones, the negation of those in Undo: N is z
                // +0.5, S is z -0.5, W is x -0.5 and E is x +0.5.
                switch (operation_Move.m_direction)
                {
                    case LocateDirection.N:
                        {
                            offsetPos.z = 0.5f;
                            break;
                        }
                    case LocateDirection.S:
                        {
                            offsetPos.z = -0.5f;
                            break;
                        }
                    case LocateDirection.W:
                        {
                            offsetPos.x = -0.5f;
                            break;
                        }
                    case LocateDirection.E:
                        {
                            offsetPos.x = 0.5f;
                            break;
                        }
                    default:
                        {
                            Debug.LogError("Error move direction");
                            break;
                        }
                }

                foreach (LORLEDOR_Object _object in operation_Move.m_objectList)
                {
                    m_mapEditor.m_drawFunctionality.MoveTile(_object, offsetPos);
                }
            }
            else if (EditorOperationEnum.Clean == _editorOperation.m_editorOperation)
            {
                Operation_Clean operation_Clean = _editorOperation as Operation_Clean;

                // Re-applying a clean erases every recorded object from all three groups, each on
                // its own layer.
                if (operation_Clean.m_cleanBackgroundObjectList.Count > 0)
                {
                    foreach (LORLEDOR_Object _object in operation_Clean.m_cleanBackgroundObjectList)
                    {
                        TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(_object.m_spriteName);
                        LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);
                        m_mapEditor.m_drawFunctionality.EraseTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }

                if (operation_Clean.m_cleanStaticObjectList.Count > 0)
                {
                    foreach (LORLEDOR_Object _object in operation_Clean.m_cleanStaticObjectList)
                    {
                        TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(_object.m_spriteName);
                        LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);
                        m_mapEditor.m_drawFunctionality.EraseTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }

                if (operation_Clean.m_cleanDynamicObjectList.Count > 0)
                {
                    foreach (LORLEDOR_Object _object in operation_Clean.m_cleanDynamicObjectList)
                    {
                        TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(_object.m_spriteName);
                        LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);
                        m_mapEditor.m_drawFunctionality.EraseTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }
            }
            else if (EditorOperationEnum.Load == _editorOperation.m_editorOperation)
            {
                Operation_Load operation_Load = _editorOperation as Operation_Load;

                // Re-applying a load draws every loaded object again. The dropdowns are then set
                // to the post-load values.
                if (operation_Load.m_loadMapBackgroundObjectList.Count > 0)
                {
                    foreach (LORLEDOR_Object _object in operation_Load.m_loadMapBackgroundObjectList)
                    {
                        TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(_object.m_spriteName);
                        LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);
                        m_mapEditor.m_drawFunctionality.DrawTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }

                if (operation_Load.m_loadMapStaticObjectList.Count > 0)
                {
                    foreach (LORLEDOR_Object _object in operation_Load.m_loadMapStaticObjectList)
                    {
                        TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(_object.m_spriteName);
                        LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);
                        m_mapEditor.m_drawFunctionality.DrawTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }

                if (operation_Load.m_loadMapDynamicObjectList.Count > 0)
                {
                    foreach (LORLEDOR_Object _object in operation_Load.m_loadMapDynamicObjectList)
                    {
                        TileSet tileSet = m_mapEditor.m_tileSetManager.GetTileSetBySpriteName(_object.m_spriteName);
                        LayerInfo layerInfo = m_mapEditor.m_layerManager.GetLayerInfo(tileSet);
                        m_mapEditor.m_drawFunctionality.DrawTile_Cache(_object, _object.transform.position, layerInfo);
                    }
                }

                m_mapEditor.m_userInterfaceManager.SetMapTypeDropDownValue(operation_Load.m_postMapType);
                m_mapEditor.m_userInterfaceManager.SetBuildingTypeDropDownValue(operation_Load.m_postBuildingType);
            }
            else if (EditorOperationEnum.ChangeTile == _editorOperation.m_editorOperation)
            {
                Operation_ChangeTile operation_ChangeTile = _editorOperation as Operation_ChangeTile;
                // As in Undo, the dropdown changes only when the tile set differs, and the flag is
                // raised right after it is set.
                if (operation_ChangeTile.m_preTileSet != operation_ChangeTile.m_postTileSet)
                {
                    m_mapEditor.m_userInterfaceManager.SetDropDownValue(operation_ChangeTile.m_postTileSet);
                    m_mapEditor.m_userInterfaceManager.m_isTrggerDropDownValueChangeEvent = true;
                }

                // The post-change tile set and sprite are selected with the same flag pair that
                // Undo uses.
                m_mapEditor.SetSelectTile(operation_ChangeTile.m_postTileSet, operation_ChangeTile.m_postSprite, true, false);
            }
            else if (EditorOperationEnum.ChangeMapSize == _editorOperation.m_editorOperation)
            {
                Operation_ChangeMapSize operation_ChangeMapSize = _editorOperation as Operation_ChangeMapSize;
                // Redoing a resize only resizes the map and updates the input field. The
                // deleted-object list is not touched in this branch.
                m_mapEditor.ResizeMap(operation_ChangeMapSize.m_postMapWidth, operation_ChangeMapSize.m_postMapHeight, false);
                m_mapEditor.m_userInterfaceManager.SetCustomMapSizeInputField(operation_ChangeMapSize.m_postMapWidth, operation_ChangeMapSize.m_postMapHeight);
            }
            else
            {
                Debug.LogError("Error operation: " + _editorOperation.m_editorOperation);
            }

            // The operation is pushed directly rather than through PushUndoOperationStack. That
            // method would clear the redo stack and discard the remaining redo steps, and it would
            // also run its capacity check.
            m_undoOperationLinkedListStack.Push(_editorOperation);
        }

        /// <summary>
        /// Releases one reference on every object an operation recorded. It is called when an
        /// operation is dropped from the full undo stack or discarded from the redo stack. It must
        /// run at most once per operation, or the counts drop too far.
        /// </summary>
        private void DestoryEditorOperation(EditorOperation _editorOperation)
        {
            switch (_editorOperation.m_editorOperation)
            {
                case EditorOperationEnum.Draw:
                    {
                        // Both the new and the replaced tile are released. m_deleteObj may be
                        // absent when a draw replaced nothing, and RemoveObjectReference ignores
                        // that case.
                        Operation_Draw operation_Draw = _editorOperation as Operation_Draw;
                        RemoveObjectReference(operation_Draw.m_newObj);
                        RemoveObjectReference(operation_Draw.m_deleteObj);
                        break;
                    }
                case EditorOperationEnum.Fill:
                    {
                        Operation_Fill operation_Fill = _editorOperation as Operation_Fill;
                        // For fills, both the created and the replaced objects are counted, so
                        // both lists are released.
                        foreach (LORLEDOR_Object _object in operation_Fill.m_newObjList)
                        {
                            RemoveObjectReference(_object);
                        }

                        foreach (LORLEDOR_Object _object in operation_Fill.m_deleteObjList)
                        {
                            RemoveObjectReference(_object);
                        }
                        break;
                    }
                case EditorOperationEnum.Delete:
                    {
                        Operation_Delete operation_Delete = _editorOperation as Operation_Delete;
                        RemoveObjectReference(operation_Delete.m_deleteObj);
                        break;
                    }
                case EditorOperationEnum.DeleteMulti:
                    {
                        Operation_DeleteMulti operation_DeleteMulti = _editorOperation as Operation_DeleteMulti;
                        // Only the deleted objects are recorded for a multi-delete, so only they
                        // are released.
                        foreach (LORLEDOR_Object _object in operation_DeleteMulti.m_deleteObjList)
                        {
                            RemoveObjectReference(_object);
                        }
                        break;
                    }
                case EditorOperationEnum.Draw_Wall:
                    {
                        Operation_Draw_Wall operation_Draw_Wall = _editorOperation as Operation_Draw_Wall;
                        // Each wall operation releases both its new and its deleted list,
                        // whichever is populated.
                        foreach (LORLEDOR_Object _object in operation_Draw_Wall.m_newObjList)
                        {
                            RemoveObjectReference(_object);
                        }

                        foreach (LORLEDOR_Object _object in operation_Draw_Wall.m_deleteObjList)
                        {
                            RemoveObjectReference(_object);
                        }
                        break;
                    }
                case EditorOperationEnum.Fill_Wall:
                    {
                        Operation_Fill_Wall operation_Fill_Wall = _editorOperation as Operation_Fill_Wall;

                        foreach (LORLEDOR_Object _object in operation_Fill_Wall.m_newObjList)
                        {
                            RemoveObjectReference(_object);
                        }

                        foreach (LORLEDOR_Object _object in operation_Fill_Wall.m_deleteObjList)
                        {
                            RemoveObjectReference(_object);
                        }
                        break;
                    }
                case EditorOperationEnum.Delete_Wall:
                    {
                        Operation_Delete_Wall operation_Delete_Wall = _editorOperation as Operation_Delete_Wall;
                        foreach (LORLEDOR_Object _object in operation_Delete_Wall.m_newObjList)
                        {
                            RemoveObjectReference(_object);
                        }

                        foreach (LORLEDOR_Object _object in operation_Delete_Wall.m_deleteObjList)
                        {
                            RemoveObjectReference(_object);
                        }
                        break;
                    }
                case EditorOperationEnum.DeleteMulti_Wall:
                    {
                        Operation_DeleteMulti_Wall operation_DeleteMulti_Wall = _editorOperation as Operation_DeleteMulti_Wall;
                        foreach (LORLEDOR_Object _object in operation_DeleteMulti_Wall.m_newObjList)
                        {
                            RemoveObjectReference(_object);
                        }

                        foreach (LORLEDOR_Object _object in operation_DeleteMulti_Wall.m_deleteObjList)
                        {
                            RemoveObjectReference(_object);
                        }
                        break;
                    }
                case EditorOperationEnum.Move:
                    {
                        Operation_Move operation_Move = _editorOperation as Operation_Move;
                        // Moved objects are recorded for the move, so each one gives up a
                        // reference even though nothing was erased.
                        foreach (LORLEDOR_Object _object in operation_Move.m_objectList)
                        {
                            RemoveObjectReference(_object);
                        }
                        break;
                    }
                case EditorOperationEnum.Clean:
                    {
                        Operation_Clean operation_Clean = _editorOperation as Operation_Clean;

                        // A clean releases all three recorded groups, the same lists its Undo
                        // redraws.
                        foreach (LORLEDOR_Object _object in operation_Clean.m_cleanBackgroundObjectList)
                        {
                            RemoveObjectReference(_object);
                        }
                        foreach (LORLEDOR_Object _object in operation_Clean.m_cleanStaticObjectList)
                        {
                            RemoveObjectReference(_object);
                        }
                        foreach (LORLEDOR_Object _object in operation_Clean.m_cleanDynamicObjectList)
                        {
                            RemoveObjectReference(_object);
                        }
                        break;
                    }
                case EditorOperationEnum.Load:
                    {
                        Operation_Load operation_Load = _editorOperation as Operation_Load;
                        // A load releases all objects it created across background, static and
                        // dynamic groups.
                        foreach (LORLEDOR_Object _object in operation_Load.m_loadMapBackgroundObjectList)
                        {
                            RemoveObjectReference(_object);
                        }

                        foreach (LORLEDOR_Object _object in operation_Load.m_loadMapStaticObjectList)
                        {
                            RemoveObjectReference(_object);
                        }

                        foreach (LORLEDOR_Object _object in operation_Load.m_loadMapDynamicObjectList)
                        {
                            RemoveObjectReference(_object);
                        }
                        break;
                    }
                case EditorOperationEnum.ChangeMapSize:
                    {
                        Operation_ChangeMapSize operation_ChangeMapSize = _editorOperation as Operation_ChangeMapSize;
                        // Only the objects removed by the resize are recorded for this operation
                        // type.
                        foreach (LORLEDOR_Object _object in operation_ChangeMapSize.m_deleteObjectList)
                        {
                            RemoveObjectReference(_object);
                        }
                        break;
                    }
                // A tile-selection change records no map objects, so there is nothing to release.
                case EditorOperationEnum.ChangeTile:
                    {
                        break;
                    }
                default:
                    {
                        // An unknown tag is logged and releases nothing, so any objects it held
                        // keep their counts.
                        Debug.LogError("Error editor operation " + _editorOperation.m_editorOperation);
                        break;
                    }
            }
        }

        /// <summary>
        /// 清除该对象引用，如果被销毁前不被引用，就直接在Destory的时候清除
        /// </summary>
        private void RemoveObjectReference(LORLEDOR_Object _object)
        {
            // The Unity boolean test skips null and already-destroyed objects, so lists with gaps
            // can be released safely.
            if (_object)
            {
                // The count is lowered before the test. For example, a count of 2 becomes 1 and
                // the object survives, while a count of 1 becomes 0 and the object becomes
                // eligible for destruction.
                _object.m_referenceCount--;
                // Destruction needs both conditions. An object still active in the hierarchy is on
                // the map and is kept even at zero, and an inactive object with references left is
                // still needed by some undo or redo step.
                if (!_object.gameObject.activeInHierarchy && 0 == _object.m_referenceCount)
                {
                    // The whole GameObject is destroyed, not just the component. Any operation
                    // still holding it will then see it as false in the Unity checks above.
                    GameObject.Destroy(_object.gameObject);
                }
            }
        }
    }
}
