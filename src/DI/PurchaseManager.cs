/*
 * Builds a shop panel. On Start, one PurchaseItem is created under purchaseHolder for each
 * PurchaseData entry and filled with its sprite, description and prize. Open shows the panel at
 * full scale. Close shrinks it to zero over 0.35 seconds with a DOTween scale and deactivates root
 * after the same delay.
 */
namespace DI
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using KR;
    using KR.Pattern.Observer;
    using DG.Tweening;
    using DG.Tweening.Core;
    using DG.Tweening.Plugins.Options;
    using Sirenix.OdinInspector;
    public class PurchaseItem : MonoBehaviour
    {
        public Text description;
        public Image render;
        public int prize;
        public void PurchaseComplete()
        {

        }
        public void CreateItem(PurchaseManager.PurchaseData data)
        {
            render.sprite = data.render;
            description.text = data.description;
            prize = data.prize;
        }
    }
    public class PurchaseManager : MonoBehaviour
    {
        [System.Serializable]
        public class PurchaseData
        {
            public string description;
            public Sprite render;
            public int prize;
        }
        [FoldoutGroup("References")]
        public GameObject root;
        [FoldoutGroup("References")]
        public PurchaseItem purchaseItem;
        [FoldoutGroup("References")]
        public RectTransform purchaseHolder;
        [FoldoutGroup("Datas")][SerializeField]
        private List<PurchaseData> purchaseDatas;
        void CreatePurchaseItem()
        {
            for (int i = 0; i < purchaseDatas.Count; i++)
            {
                var newPurchaseItem = Instantiate(purchaseItem, purchaseHolder);
                newPurchaseItem.CreateItem(purchaseDatas[i]);
            }
        }
        void Start()
        {
            CreatePurchaseItem();
        }
        public void Open()
        {
            root.SetActive(true);
            // Resets the scale that Close tweened down to zero, so a reopened panel is visible.
            transform.localScale = Vector3.one;
        }
        public void Close()
        {
            transform.DOScale(0, .35f);
            // The delay matches the tween length, so root is hidden only after the shrink
            // finishes.
            Delegate.Schedule(this, 0.35f, () =>
            {
                root.SetActive(false);
            });
        }
    }
}
