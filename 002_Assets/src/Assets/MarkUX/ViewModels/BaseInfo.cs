/*
 * A map popup view that shows a player base's name, owner and level, or a resource tile's name and
 * whether it is occupied, and sizes its background to fit. Open stores the base and fills the text
 * and layout through HandleContent. It then enables the view at zero alpha and waits ten
 * end-of-frame yields before OpenSuccess measures the labels, sizes the level region and
 * background, and plays the open animation. Close disables the view and hides it again.
 * _clientBase is set only by Open, so HandleContent, SetContentGeometry and BaseInfoClick all need
 * Open to have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using MarkUX;
using MarkUX.Views;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Services;
using UnityEngine;

namespace Assets.MarkUX.ViewModels
{
    public class BaseInfo : CustomView
    {
        public string BaseName;
        public string PlayerName;
        public string PlayerLevel;

        public Image LevelOwn;
        public Image LevelAlliance;
        public Image LevelEnemy;

        public Image Background;

        public Label PlayerNameLabel;
        public Label BaseNameLabel;
        public Region ContentRegion;
        public Region LevelRegion;

        private ClientBase _clientBase;

        public BaseInfo()
        {
        }

        /// <summary>
        /// The three row offsets differ only in their bottom margin (0.5, 5 and 9.5 elements),
        /// which lifts an element by that many rows. They are shared static instances handed to
        /// SetValue.
        /// </summary>
        private static Margin FirstRowOffset = new Margin
        {
            Left = new ElementSize(0, ElementSizeUnit.Elements),
            Top = new ElementSize(0, ElementSizeUnit.Elements),
            Right = new ElementSize(0, ElementSizeUnit.Elements),
            Bottom = new ElementSize(0.5f, ElementSizeUnit.Elements),
        };

        private static Margin SecondRowOffset = new Margin
        {
            Left = new ElementSize(0, ElementSizeUnit.Elements),
            Top = new ElementSize(0, ElementSizeUnit.Elements),
            Right = new ElementSize(0, ElementSizeUnit.Elements),
            Bottom = new ElementSize(5f, ElementSizeUnit.Elements),
        };

        private static Margin ThirdRowOffset = new Margin
        {
            Left = new ElementSize(0, ElementSizeUnit.Elements),
            Top = new ElementSize(0, ElementSizeUnit.Elements),
            Right = new ElementSize(0, ElementSizeUnit.Elements),
            Bottom = new ElementSize(9.5f, ElementSizeUnit.Elements),
        };
        

        /// <summary>
        /// Alpha is zeroed while Enabled is set true so the content can lay out unseen. The
        /// geometry step that reads label widths only runs after the Show coroutine's frames have
        /// passed.
        /// </summary>
        public void Open(ClientBase clientBase)
        {
            _clientBase = clientBase;
            HandleContent();
            SetValue(() => Alpha, 0f);
            SetValue(() => Enabled, true);
            StartCoroutine(Show(OpenSuccess));
        }
        
        private void HandleContent()
        {
            // Clearing first stops level indicators and texts from an earlier base from carrying
            // over. A BaseType outside the switch leaves the view cleared but keeps the last
            // background height and offsets.
            ClearContent();
            switch (_clientBase.BaseType)
            {
                case BaseType.PlayerBase:
                    // The casts rely on BaseType matching the runtime class of _clientBase; a
                    // mismatch throws InvalidCastException.
                    var playerBase = (ClientPlayerBase) _clientBase;
                    if (UserObject.Instance.IsMyAlliance(playerBase.AllianceId))
                    {
                        LevelAlliance.SetValue(() => Enabled, true);
                    }
                    else
                    {
                        LevelEnemy.SetValue(() => Enabled, true);
                    }
                    var level = ServiceLocator<IGameBalanceHandler>.Service.XpToLevel(playerBase.Xp);
                    SetValue(() => PlayerLevel, level.ToString());
                    SetValue(() => PlayerName, playerBase.UserName);
                    // The player layout uses two rows: the name content sits on the first offset,
                    // the base name is lifted to the second, and the background grows to 12
                    // elements to hold both.
                    ContentRegion.SetValue(() => Offset, FirstRowOffset);
                    SetValue(() => BaseName, playerBase.Name);
                    BaseNameLabel.SetValue(() => Offset, SecondRowOffset);
                    Background.SetValue(() => Height, new ElementSize(12, ElementSizeUnit.Elements));
                    break;
                case BaseType.MetalTile:
                case BaseType.OilTile:
                case BaseType.Meteorite:
                case BaseType.GoldTile:
                case BaseType.FoodTile:
                    var resourceTile = (ClientResourceTile) _clientBase;
                    SetValue(() => BaseName, resourceTile.Name());
                    // An occupied tile reuses the two-row player layout with fixed text. An
                    // unoccupied tile shows only the base name on the first row with an 8-element
                    // background, and leaves ContentRegion at whatever offset it last had.
                    if (resourceTile.OccupationState == BaseOccupationState.Occupied)
                    {
                        Background.SetValue(() => Height, new ElementSize(12, ElementSizeUnit.Elements));
                        BaseNameLabel.SetValue(() => Offset, SecondRowOffset);
                        SetValue(() => PlayerName, "OCCUPIED BY PLAYER");
                        ContentRegion.SetValue(() => Offset, FirstRowOffset);
                    }
                    else
                    {
                        Background.SetValue(() => Height, new ElementSize(8, ElementSizeUnit.Elements));
                        BaseNameLabel.SetValue(() => Offset, FirstRowOffset);
                    }

                    break;
            }
        }

        private void ClearContent()
        {
            LevelOwn.SetValue(() => Enabled, false);
            LevelAlliance.SetValue(() => Enabled, false);
            LevelEnemy.SetValue(() => Enabled, false);
            SetValue(() => PlayerLevel, String.Empty);
            SetValue(() => BaseName, String.Empty);
            SetValue(() => PlayerName, String.Empty);
        }

        /// <summary>
        /// Widths are scaled by 0.1 into element units. For example, with PlayerNameLabel 200 wide:
        /// 200 × 0.5 × 0.1 + 3.5 = 13.5 elements of right margin for LevelRegion. With
        /// BaseNameLabel 150 wide, the background is max(200, 150) × 0.1 + 40 = 60 elements wide.
        /// </summary>
        private void SetContentGeometry()
        {
            var perWigthUnit = 0.1f;
            var additionalWigth = 40f;

            var halfWigth = PlayerNameLabel.ActualWidth;
            halfWigth *= 0.5f;
            halfWigth *= perWigthUnit;
            halfWigth += 3.5f;
            
            LevelRegion.SetValue(() => Offset, new Margin
            {
                Left = new ElementSize(0, ElementSizeUnit.Elements),
                Top = new ElementSize(0, ElementSizeUnit.Elements),
                Right = new ElementSize(halfWigth, ElementSizeUnit.Elements),
                Bottom = new ElementSize(0, ElementSizeUnit.Elements),
            });
            
            var maxLabelWigth = Math.Max(PlayerNameLabel.ActualWidth, BaseNameLabel.ActualWidth);
            Background.SetValue(() => Width, new ElementSize(maxLabelWigth * perWigthUnit + additionalWigth,
                ElementSizeUnit.Elements));
        }

        /// <summary>
        /// The callback runs after ten end-of-frame waits. Close does not stop this coroutine, so
        /// OpenSuccess still runs if Close is called during the wait.
        /// </summary>
        private IEnumerator Show(Action callback)
        {
            for (int i = 0; i < 10; i++)
            {
                yield return new WaitForEndOfFrame();
            }

            callback();
        }

        private void OpenSuccess()
        {
            SetContentGeometry();
            OpenWithAnimation(null);
        }

        public void Close()
        {
            // The early return makes repeated Close calls no-ops once the view is disabled.
            if (!Enabled)
            {
                return;
            }
            SetValue(() => Enabled, false);
            SetValue(() => Alpha, 0f);
        }

        public void BaseInfoClick()
        {
            // The center of the base's grid bounds is converted to a world position and passed
            // together with the base id.
            ViewManager2.Instance.ToggleBaseInfoPopupFromBase(Map.GridToWorldPos(_clientBase.Bounds.Center), _clientBase.Id);
        }
    }
}
