/*
 * One inventory row that shows a resource's icon, tint and count. It keeps the count current by
 * subscribing to InventoryManager in Init and by reading the count again whenever the row is
 * re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

using VelmeLio.Inventory;

namespace VelmeLio.Inventory
{
    public class Resource : MonoBehaviour
    {
        [SerializeField] Image resourceImage_;
        [SerializeField] TextMeshProUGUI resourceAmountText_;

        public ResourceData data_;
        int amount_;
        /// <summary>
        /// Setting Amount also rewrites the label, so the text always matches the stored count.
        /// </summary>
        public int Amount
        {
            get { return amount_; }
            set
            {
                amount_ = value;
                resourceAmountText_.text = amount_.ToString();
            }
        }

        public void Init()
        {
            // Without data the row is disabled and never subscribes to updates.
            if (data_ == null)
            {
                Debug.LogWarning("Cannot init resource; no data provided");
                gameObject.SetActive(false);
                return;
            }

            resourceImage_.sprite = data_.icon_;
            resourceImage_.color = data_.iconColor_;
            amount_ = Game.Instance.Player.InventoryManager.GetResource(data_);
            resourceAmountText_.text = amount_.ToString();

            Game.Instance.Player.InventoryManager.OnResourceChange(data_, onResourceChanged);
        }

        void onResourceChanged(int amount)
        {
            CalviLix.Util.ULog.Log("Resource updated: "+data_.name+" -> "+amount, CalviLix.Util.ULog.Verbose.Debug);
            Amount = amount;
        }

        void OnEnable()
        {
            // The null check stops a row without data from reading the inventory when it is
            // enabled.
            if (data_ != null)
            {
                Amount = Game.Instance.Player.InventoryManager.GetResource(data_);
            }
        }
    }


}
