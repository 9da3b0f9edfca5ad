/*
 * Static registry of TopestComponent instances, plus control of game shutdown. Each
 * TopestComponent adds itself in Awake through RegisterComponent and removes itself in OnDestroy.
 * The GetComponent overloads walk the list in registration order to find a component by its exact
 * runtime type or by its type name. At most one component is kept for each exact type. Shutdown
 * empties the registry and then, depending on its argument, does nothing more, reloads the scene
 * at GameSceneId, or quits the application.
 */
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace Multiverse.Tools
{
    /// <summary>
    /// 游戏入口
    /// </summary>
    public static class GameEntry
    {
        private const string m_version = "1.0.0";

        /// <summary>
        /// Build index passed to SceneManager.LoadScene when Shutdown restarts the game.
        /// </summary>
        internal const int GameSceneId = 0;
        /// <summary>
        /// Kept in registration order and searched linearly, so the earliest matching entry wins.
        /// </summary>
        private static readonly LinkedList<TopestComponent> s_ToolmoduleComponents = new LinkedList<TopestComponent>();

        /// <summary>
        /// 版本号(没什么用)
        /// </summary>
        public static string Version {
            get {
                return m_version;
            }
        }

        /// <summary>
        /// 获取组件
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>要获取的组件</returns>
        public static T GetComponent<T>() where T : TopestComponent {
            // Returns null when no component of exactly type T is registered; a registered
            // subclass of T does not match.
            return (T)GetComponent(typeof(T));
        }

        /// <summary>
        /// 获取组件
        /// </summary>
        /// <param name="type">组件类型</param>
        /// <returns>要获取的组件</returns>
        public static TopestComponent GetComponent(Type type) {
            LinkedListNode<TopestComponent> current = s_ToolmoduleComponents.First;
            while (current != null)
            {
                // Exact type comparison, so asking for a base class finds nothing.
                if (current.Value.GetType() == type)
                {
                    return current.Value;
                }

                current = current.Next;
            }

            return null;
        }

        /// <summary>
        /// 获取组件
        /// </summary>
        /// <param name="typeName">组件类型名</param>
        /// <returns>要获取的组件(需要强转)</returns>
        public static TopestComponent GetComponent(string typeName) {
            LinkedListNode<TopestComponent> current = s_ToolmoduleComponents.First;
            while (current != null)
            {
                Type type = current.Value.GetType();
                // Accepts either the namespace-qualified name or the short name; if two registered
                // types share a short name, the one registered earlier is returned.
                if (type.FullName == typeName || type.Name == typeName)
                {
                    return current.Value;
                }

                current = current.Next;
            }

            return null;
        }

        /// <summary>
        /// 关闭游戏
        /// </summary>
        /// <param name="shutdownType">关闭类型</param>
        public static void Shutdown(ShutdownType shutdownType) {
            // Cleared before acting, even for None; components destroyed by the reload later call
            // UnregisterComponent, which does nothing for entries already gone.
            s_ToolmoduleComponents.Clear();

            if (shutdownType == ShutdownType.None)
            {
                return;
            }

            if (shutdownType == ShutdownType.Restart)
            {
                SceneManager.LoadScene(GameSceneId);
                return;
            }

            if (shutdownType == ShutdownType.Quit)
            {
                Application.Quit();
                return;
            }
        }
        
        /// <summary>
        /// 注册组件
        /// </summary>
        internal static void RegisterComponent(TopestComponent toolModuleComponent)
        {
            if (toolModuleComponent == null)
            {
                Log.Error("Tool Module component is invalid.");
                return;
            }

            Type type = toolModuleComponent.GetType();
            LinkedListNode<TopestComponent> current = s_ToolmoduleComponents.First;
            while (current != null)
            {
                // A second component of the same exact type is refused with an error, and the
                // first one stays registered.
                if (current.Value.GetType() == type)
                {
                    Log.Error("Tool Module component type '" + type.FullName + "' is already exist.");
                    return;
                }

                current = current.Next;
            }

            s_ToolmoduleComponents.AddLast(toolModuleComponent);
        }

        /// <summary>
        /// 注销组件
        /// </summary>
        internal static void UnregisterComponent(TopestComponent toolModuleComponent)
        {
            // Removes the first matching entry; a component that was never registered, such as a
            // refused duplicate, is simply not found.
            s_ToolmoduleComponents.Remove(toolModuleComponent);
        }
    }
}
