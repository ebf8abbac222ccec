/*
 * Confirmation dialog that keeps the ClientBase passed to SetData and closes the current view on
 * either confirm or cancel.
 */
using Jalberel.Shared.Models.Dto;

namespace Assets.MarkUX.ViewModels
{
    public class AttackConfirmationView : CustomView
    {
        private ClientBase _clientBase;

        public override void SetData(object data)
        {
            _clientBase = (ClientBase)data;
        }
        
        public void ConfirmAttack()
        {
            ViewManager.Instance.CloseView();
        }
        
        public void CancelAttack()
        {
            ViewManager.Instance.CloseView();
        }
        
    }
}
