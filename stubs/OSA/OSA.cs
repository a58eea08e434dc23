// Stand-in for the OSA scroll-list adapter (Com.TheFallenGames.OSA): no scrolling or recycling by
// viewport here. ResetItems(n) keeps one views holder per item: it reuses the ones it has, creates
// the missing ones (CreateViewsHolder, the root under the adapter's object), drops the extra ones,
// and calls UpdateViewsHolder for every item.
using System;
using System.Collections.Generic;
using Com.TheFallenGames.OSA.CustomParams;
using UnityEngine;

namespace Com.TheFallenGames.OSA.Core
{
    [Serializable]
    public class BaseParams { }

    /// <summary>One row: the root made from the item prefab, and the index of the item it shows.</summary>
    public class BaseItemViewsHolder
    {
        public RectTransform root;
        public int ItemIndex;

        /// <summary>Makes the row's root from the prefab, then lets the holder find its views.</summary>
        public void Init(RectTransform rootPrefab, int itemIndex, bool activateRootGameObject = true, bool callCollectViews = true)
        {
            root = UnityEngine.Object.Instantiate(rootPrefab);
            if (activateRootGameObject) root.gameObject.SetActive(true);
            ItemIndex = itemIndex;
            if (callCollectViews) CollectViews();
        }

        public virtual void CollectViews() { }
    }

    public abstract class OSA<TParams, TItemViewsHolder> : MonoBehaviour
        where TParams : BaseParams, new()
        where TItemViewsHolder : BaseItemViewsHolder
    {
        [SerializeField] protected TParams _Params = new TParams();

        readonly List<TItemViewsHolder> m_Holders = new List<TItemViewsHolder>();

        /// <summary>The adapter's parameters (the host sets the item prefab here, as the editor would).</summary>
        public TParams Parameters => _Params;

        protected virtual void Start() { }

        public virtual void ResetItems(int itemsCount, bool contentPanelEndEdgeStationary = false, bool keepVelocity = false)
        {
            while (m_Holders.Count > itemsCount)
            {
                TItemViewsHolder extra = m_Holders[m_Holders.Count - 1];
                m_Holders.RemoveAt(m_Holders.Count - 1);
                if (extra.root) Destroy(extra.root.gameObject);
            }
            for (int i = 0; i < itemsCount; i++)
            {
                if (i == m_Holders.Count)
                {
                    TItemViewsHolder created = CreateViewsHolder(i);
                    created.root.SetParent(transform, false);
                    m_Holders.Add(created);
                }
                m_Holders[i].ItemIndex = i;
                UpdateViewsHolder(m_Holders[i]);
            }
        }

        protected abstract TItemViewsHolder CreateViewsHolder(int itemIndex);

        protected abstract void UpdateViewsHolder(TItemViewsHolder newOrRecycled);
    }
}

namespace Com.TheFallenGames.OSA.CustomParams
{
    [Serializable]
    public class BaseParamsWithPrefab : Core.BaseParams
    {
        public RectTransform itemPrefab;
    }

    [Serializable]
    public class BaseParamsWithPrefabAndData<TData> : BaseParamsWithPrefab
    {
        public List<TData> Data { get; set; }
    }
}

namespace Com.TheFallenGames.OSA.DataHelpers
{
    /// <summary>Only named by src (a property type that is never set).</summary>
    public class LazyDataHelper<TItem> { }
}
