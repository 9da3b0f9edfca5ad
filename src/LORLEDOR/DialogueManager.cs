/*
 * Loads the dialogue XML from Resources once in Awake, then shows lines as HUD dialogs over a
 * given transform. Each Show method builds an XPath from the NPC name and its event, interaction,
 * reaction or task keys. The first three pick one matching child at random; the task method takes
 * the first matching Text node. Each returns the dialog transform from HUDManager, or null when
 * nothing matches, so callers must check the result.
 */
namespace Multiverse.LORLEDOR
{
    using System;
    using System.Xml;
    using UnityEngine;
    using UI;

    public class DialogueManager : MonoSingleton<DialogueManager>
    {
        private string m_dialogueXml;

        private XmlDocument xmlDoc;

        private XmlNodeList resultXmlNodeList;

        private string resultWords;

        private void Awake()
        {
            // Common.Instance must already be set up. A missing resource returns null here and
            // throws.
            m_dialogueXml = Resources.Load(Common.Instance.dialogueXmlPath).ToString();
            xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched during parsing.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(m_dialogueXml);
        }

        public Transform ShowInteractDialogue(Transform _transform, string _NPCName, string _eventName, string _interactName, float _displayTime = 3)
        {
            // The arguments are pasted inside single quotes, so a name that contains an apostrophe
            // makes the XPath invalid and SelectNodes throws.
            resultXmlNodeList = xmlDoc.SelectNodes("/Dialogue/NPC[@name='" + _NPCName + "']/EventType/Event[@name='" + _eventName + "']/InteractType/Interact[@name='" + _interactName + "']/*");
            if (null != resultXmlNodeList && 0 != resultXmlNodeList.Count)
            {
                // Random.Range with int bounds excludes the upper bound: with 3 lines the index is
                // 0, 1 or 2. Each child must have a text attribute, or this throws.
                resultWords = resultXmlNodeList[UnityEngine.Random.Range(0, resultXmlNodeList.Count)].Attributes["text"].Value;
                return HUDManager.Instance.GenerateDialog(_transform, resultWords, _displayTime);
            }
            return null;
        }

        public Transform ShowSoliloquizeDialogue(Transform _transform, string _NPCName, string _eventName, string _soliloquizeName, float _displayTime = 3)
        {
            resultXmlNodeList = xmlDoc.SelectNodes("/Dialogue/NPC[@name='" + _NPCName + "']/EventType/Event[@name='" + _eventName + "']/SoliloquizeType/Soliloquize[@name='" + _soliloquizeName + "']/*");
            if (null != resultXmlNodeList && 0 != resultXmlNodeList.Count)
            {
                resultWords = resultXmlNodeList[UnityEngine.Random.Range(0, resultXmlNodeList.Count)].Attributes["text"].Value;
                return HUDManager.Instance.GenerateDialog(_transform, resultWords, _displayTime);
            }
            return null;
        }

        public Transform ShowReactDialogue(Transform _transform, string _NPCName, string _reactName, float _displayTime = 3)
        {
            // Reaction lines sit directly under NPC/ReactType, with no event level.
            resultXmlNodeList = xmlDoc.SelectNodes("/Dialogue/NPC[@name='" + _NPCName + "']/ReactType/React[@name='" + _reactName + "']/*");

            if (null != resultXmlNodeList && 0 != resultXmlNodeList.Count)
            {
                resultWords = resultXmlNodeList[UnityEngine.Random.Range(0, resultXmlNodeList.Count)].Attributes["text"].Value;
                return HUDManager.Instance.GenerateDialog(_transform, resultWords, _displayTime);
            }
            return null;
        }

        public Transform ShowTaskDialogue(Transform _transform, string _NPCName, string _taskType, string _sceneID, string _taskID, string _relation, string _textType, float _displayTime = 3)
        {
            // All four task attributes and the text type must match. If several nodes match, the
            // first in document order is used.
            XmlNode resultXmlNode = xmlDoc.SelectSingleNode("/Dialogue/NPC[@name='" + _NPCName + "']/TaskType/Task[@type='" + _taskType + "'][@id='" + _taskID + "'][@scene='" + _sceneID + "'][@relation='" + _relation + "']/Text[@type='" + _textType + "']");
            if (null != resultXmlNode)
            {
                resultWords = resultXmlNode.Attributes["text"].Value;
                return HUDManager.Instance.GenerateDialog(_transform, resultWords, _displayTime);
            }
            return null;
        }

        private void LoadXML()
        {
        }
    }
}
