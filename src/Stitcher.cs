using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AvatarStitcher takes two assets: a source avatar that will be added to a target skeleton
/// </summary>
public static class Stitcher
{
    /// <summary>
    /// A wrapper for source and target transform.Find results to improve performance
    /// </summary>
    private class TransformCatalog : Dictionary<string, Transform>
    {
        /// <summary>
        /// Builds a name-to-transform map of the whole hierarchy; when two transforms share a name,
        /// the one visited last in depth-first order wins.
        /// </summary>
        public TransformCatalog(Transform transform)
        {
            Catalog(transform);
        }

        private void Catalog(Transform transform)
        {
            // Duplicate names replace the earlier entry instead of throwing, as Dictionary.Add
            // would on an existing key.
            if (this.ContainsKey(transform.name))
            {
                this.Remove(transform.name);
                this.Add(transform.name, transform);
            }
            else
            {
                this.Add(transform.name, transform);
            }

            foreach (Transform t in transform)
            {
                Catalog(t);
            }
        }
    }

    /// <summary>
    /// Catalogs only transforms that carry a SkinnedMeshRenderer, so Stitch can assume every entry
    /// has one.
    /// </summary>
    private class SkinTransformCatalog : Dictionary<string, Transform>
    {
        public SkinTransformCatalog(Transform transform)
        {
            Catalog(transform);
        }

        private void Catalog(Transform transform)
        {
            // A name already present is replaced only by another transform with a
            // SkinnedMeshRenderer, so every entry keeps one.
            if (this.ContainsKey(transform.name) && transform.GetComponent<SkinnedMeshRenderer>() != null)
            {
                this.Remove(transform.name);
                this.Add(transform.name, transform);
            }
            else if(transform.GetComponent<SkinnedMeshRenderer>() != null)
            {
                this.Add(transform.name, transform);
            }
            else if(transform.name == "root")
            {
                // The clothing's own skeleton root is destroyed so only the target skeleton
                // remains; Destroy is deferred to the end of the frame, so its children are still
                // walked below.
                GameObject.Destroy(transform.gameObject);
            }

            foreach (Transform t in transform)
            {
                Catalog(t);
            }
        }
    }

    /// <summary>
    /// DictionaryExtensions provides a lookup helper that returns the default value for missing keys
    /// </summary>
    private class DictionaryExtensions
    {
        public DictionaryExtensions() { }

        /// <summary>
        /// Returns default(TValue), null for transforms, when the key is absent, instead of
        /// throwing.
        /// </summary>
        public static TValue Find<TKey, TValue>(Dictionary<TKey, TValue> source, TKey key)
        {
            TValue t;
            source.TryGetValue(key, out t);
            return t;
        }
    }

    /// <summary>
    /// Stich combines a transformCatalog and a skin/clothing
    /// </summary>
    /// <param name="sourceClothing"> The skin/clothing to be compared to </param>
    /// <param name="targetAvatar"> The skeleton or avatar being changed </param>
    /// <param name="clothName"> The name of the final gameObject </param>
    /// <returns> Always null; the combined clothing is parented to the target avatar </returns>
    public static GameObject Stitch(GameObject sourceClothing, GameObject targetAvatar, string clothName = "Base")
    {
        // Create a parent object to add all SkinnedMeshRenderers
        // Parenting does not affect the results of SkinnedMeshRenderers
        // This prevents multiple GameObject.Find transform searches
        GameObject parent = new GameObject();
        parent.name = clothName;

        // Create catalogs of the big-tree avatars with all transforms within
        TransformCatalog targetCatalog = new TransformCatalog(targetAvatar.transform);
        // Building this catalog already destroys the clothing's "root" object, so this must run
        // before the renderers are moved.
        SkinTransformCatalog sourceCatalog = new SkinTransformCatalog(sourceClothing.transform);

        // Grab the root transform of the skeleton
        Transform root = DictionaryExtensions.Find(targetCatalog, "root");

        // Obtain collider data to turn garment physics
        CapsuleCollider[] clothingColliders = new CapsuleCollider[3];

        // These lookups throw if the target skeleton has no "pelvis", "thigh_l" or "thigh_r" bone,
        // since Find returns null for a missing name.
        clothingColliders[0] = DictionaryExtensions.Find(targetCatalog, "pelvis").GetComponent<CapsuleCollider>();
        clothingColliders[1] = DictionaryExtensions.Find(targetCatalog, "thigh_l").GetComponent<CapsuleCollider>();
        clothingColliders[2] = DictionaryExtensions.Find(targetCatalog, "thigh_r").GetComponent<CapsuleCollider>();

        // The parent is attached to the avatar before renderers are moved under it, so they end up
        // inside the avatar hierarchy.
        parent.transform.SetParent(targetAvatar.transform);

        // Gather SkinnedMeshRenderers and set bones to the new skeleton
        foreach (var transform in sourceCatalog)
        {
            SkinnedMeshRenderer skinnedMeshRenderer = transform.Value.GetComponent<SkinnedMeshRenderer>();
            // Each bone is remapped by name; a bone missing from the target becomes a null entry
            // in the bones array.
            skinnedMeshRenderer.bones = TranslateTransforms(skinnedMeshRenderer.bones, targetCatalog);

            // Reparenting while iterating is fine because the loop walks the dictionary, not the
            // transform hierarchy.
            transform.Value.parent = parent.transform;
            skinnedMeshRenderer.rootBone = root;

            Cloth cloth = transform.Value.GetComponent<Cloth>();
            if (cloth != null)
            {
                // Every Cloth shares the same three-collider array, so editing it affects all
                // garments.
                cloth.capsuleColliders = clothingColliders;
            }
        }

        return null;
    }

    // Example of small use case of avatar stitch
    public static void Stitch2(GameObject sourceClothing, GameObject targetAvatar, string clothName = "Base")
    {
        sourceClothing.GetComponent<SkinnedMeshRenderer>().bones = targetAvatar.GetComponent<SkinnedMeshRenderer>().bones;
    }

    private static GameObject AddChild(GameObject source, Transform parent)
    {
        source.transform.parent = parent;

        foreach (Transform t in source.transform)
        {
            GameObject.Destroy(t.gameObject);
        }

        return source;
    }

    private static SkinnedMeshRenderer AddSkinnedMeshRenderer(SkinnedMeshRenderer source, GameObject parent)
    {
        GameObject gameObj = new GameObject(source.name);
        gameObj.transform.parent = parent.transform;

        SkinnedMeshRenderer renderer = gameObj.AddComponent<SkinnedMeshRenderer>();
        renderer.sharedMesh = source.sharedMesh;
        renderer.materials = source.materials;

        return renderer;
    }

    /// <summary>
    /// Output order matches the input bone order, which the mesh's bone weights index into.
    /// </summary>
    private static Transform[] TranslateTransforms(Transform[] sources, TransformCatalog transformCatalog)
    {
        Transform[] targetTransforms = new Transform[sources.Length];

        for (int i = 0; i < sources.Length; i++)
        {
            targetTransforms[i] = DictionaryExtensions.Find(transformCatalog, sources[i].name);
        }

        return targetTransforms;
    }
}
