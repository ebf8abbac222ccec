/*
 * Base template for info rows that show a fill bar, an optional upgrade fill and a text label, all
 * found under a named child of the UI root. The constructor resolves those children and then hides
 * the row. The Set methods fill the row in, and Activate places it in a vertical list by index.
 * Subclasses override SetValues to compute the numbers.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using TMPro;
using UnityEngine;

namespace Assets.Script.UI.InfoBars
{
    public class InfoBar : IInfoTemplate
    {
        private readonly GameObject _gameObject;
        private readonly UISprite _fill;
        private readonly UISprite _upgradeFill;
        private readonly TextMeshPro _label;
        private readonly bool _isUpgradable;

        protected InfoBar(string path)
        {
            // Children named "fill" and "label" must exist under the path; the "upgrade" child is
            // optional.
            _gameObject = Init.Instance.UiObjectsRoot.FindChild(path).gameObject;
            _fill = _gameObject.FindChild("fill").GetComponent<UISprite>();

            var upgrade = _gameObject.FindChild("upgrade");
            // Unity's implicit bool check applies here. A missing child leaves _isUpgradable false
            // and _upgradeFill null, so SetUpgradeFill then does nothing.
            if(upgrade)
            {
                _isUpgradable = true;
                _upgradeFill = upgrade.GetComponent<UISprite>();
            }

            _label = _gameObject.FindChild("label").GetComponent<TextMeshPro>();
            // Reset ends by deactivating, so a newly built row stays hidden until it is filled or
            // activated.
            Reset();
        }

        public int NextDistance { get; set; }

        public void Reset()
        {
            SetFill(default(float));
            SetUpgradeFill(default(float));
            SetText(string.Empty);
            _gameObject.SetActive(false);
        }

        public void SetFill(float fillAmount)
        {
            _fill.fillAmount = fillAmount;
            // Setting the main fill also makes the whole row visible.
            _gameObject.SetActive(true);
        }

        public void SetUpgradeFill(float fillAmount)
        {
            if (_isUpgradable)
            {
                _upgradeFill.fillAmount = fillAmount;
                _upgradeFill.gameObject.SetActive(true);
            }
        }

        public void SetText(string text)
        {
            _label.text = text;
        }

        public void Activate(int index)
        {
            // Each index steps NextDistance units downward. For example, index 3 with a
            // NextDistance of 40 places the row at local y -120.
            _gameObject.transform.localPosition = index * NextDistance * -Vector2.up;
            _gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            _gameObject.SetActive(false);
        }

        public virtual void SetValues(ClientWorldObject building, bool isUpgrade)
        {
            // The base version zeroes only the layer that the mode selects and clears the label.
            if (isUpgrade)
                SetUpgradeFill(default(float));
            else
                SetFill(default(float));

            SetText(string.Empty);
        }

        public virtual void SetValues(GameObjectId unitId)
        {
            SetText(string.Empty);
        }
    }
}
