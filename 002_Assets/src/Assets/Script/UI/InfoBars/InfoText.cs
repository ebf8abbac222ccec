/*
 * Text-only counterpart of the bar template. It resolves a label under a named UI child and hides
 * the row on construction. Fill calls are accepted as no-ops, so callers can drive both templates
 * alike through the shared interface.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using TMPro;
using UnityEngine;

namespace Assets.Script.UI.InfoBars
{
    public class InfoText : IInfoTemplate
    {
        private GameObject _gameObject;
        private TextMeshPro _label;

        public InfoText(string path)
        {
            _gameObject = Init.Instance.UiObjectsRoot.FindChild(path).gameObject;
            _label = _gameObject.FindChild("label").GetComponent<TextMeshPro>();
            Reset();
        }

        public int NextDistance { get; set; }

        public void Reset()
        {
            SetText(string.Empty);
            _gameObject.SetActive(false);
        }

        public void SetText(string text)
        {
            _label.text = text;
        }

        /// <summary>
        /// There is no fill sprite here, so both fill setters leave the row unchanged and do not
        /// make it visible.
        /// </summary>
        public void SetFill(float fillAmount) {}

        public void SetUpgradeFill(float fillAmount) {}

        public void Activate(int index)
        {
            // Rows step downward in the same way as the bar rows: index times NextDistance.
            _gameObject.transform.localPosition = index * NextDistance * -Vector2.up;
            _gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            _gameObject.SetActive(false);
        }

        public virtual void SetValues(ClientWorldObject building, bool isUpgrade)
        {
            SetText(string.Empty);
        }

        public virtual void SetValues(GameObjectId unitId)
        {
            SetText(string.Empty);
        }
    }
}
