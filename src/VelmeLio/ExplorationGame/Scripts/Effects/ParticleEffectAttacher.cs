/*
 * Attaches copies of one particle effect to the renderers of a target mesh object, so particles
 * emit from the mesh surfaces. At Start, the mesh defaults to a child named "mesh" of this
 * object's parent. Effects go on MeshRenderers, and SkinnedMeshRenderers are used only when no
 * MeshRenderer exists. All effect instances are parented to this object, and EffectCount and
 * attachRandom decide how many renderers get one and which ones.
 */
using UnityEngine;

namespace VelmeLio.ExplorationGame.Scripts.Effects
{
    public class ParticleEffectAttacher : MonoBehaviour
    {
        public bool useShape = true;
        public bool attachRandom = false;
        public int EffectCount;
        public GameObject effect;
        public GameObject mesh;
       
        void Start()
        {
            if (mesh == null)
            {
                var meshTransform = transform.parent.Find("mesh");
                if (meshTransform != null)
                {
                    mesh = meshTransform.gameObject;
                }
                else
                {
                    CalviLix.Util.ULog.Log("No Mesh found", CalviLix.Util.ULog.Verbose.Error, "ParticleEffectAttacher");
                }
            }
            if (!addToMeshes())
            {
                addToSkinnedMeshes();
            }
        }

        /// <summary>
        /// Fisher–Yates shuffle: as n walks down from Count-1, each slot swaps with a random index
        /// in 0..n, because integer Random.Range excludes its upper bound n+1.
        /// </summary>
        void shuffle<T>(System.Collections.Generic.List<T> list)
        {

            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = Random.Range(0, n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
        /// <summary>
        /// Returns true whenever at least one MeshRenderer exists, even when EffectCount is 0 and
        /// nothing gets attached, and that skips the skinned fallback.
        /// </summary>
        bool addToMeshes()
        {
            var meshRenderers = new System.Collections.Generic.List<MeshRenderer>(mesh.GetComponentsInChildren<MeshRenderer>());
            if (attachRandom)
                shuffle<MeshRenderer>(meshRenderers);

            if (meshRenderers.Count > 0)
            {
                var index = 0;
                foreach (var r in meshRenderers)
                {
                    // A negative EffectCount means no limit. With EffectCount 2 and five
                    // renderers, the first two get an effect and the other three are skipped; with
                    // attachRandom, those two are chosen at random.
                    if (index < EffectCount || EffectCount < 0)
                    {
                        // The first renderer takes the assigned effect object itself and moves it
                        // under this object; later renderers get clones.
                        GameObject go = effect;
                        if (index > 0)//dont reuse the passed effect object throw a new one
                        {
                            go = Instantiate(effect);
                        }
                        // worldPositionStays false keeps the effect's local position, rotation and
                        // scale, now taken relative to this object.
                        go.transform.SetParent(base.transform, false);
                        if (useShape)
                        {
                            var particle = go.GetComponent<ParticleSystem>();
                            // The shape module is a struct view onto the particle system, so
                            // setting fields on this local copy changes the system directly.
                            var shape = particle.shape;

                            shape.shapeType = ParticleSystemShapeType.MeshRenderer;

                            shape.meshRenderer = r;
                        }
                        index++;
                    }
                }
                return true;
            }
            return false;
        }

        bool addToSkinnedMeshes()
        {
            var skinnedMeshes = new System.Collections.Generic.List<SkinnedMeshRenderer>(mesh.GetComponentsInChildren<SkinnedMeshRenderer>());
            if (attachRandom)
                shuffle<SkinnedMeshRenderer>(skinnedMeshes);
            if (skinnedMeshes.Count > 0)
            {
                var index = 0;
                foreach (var r in skinnedMeshes)
                {
                    if (index < EffectCount || EffectCount < 0)
                    {
                        GameObject go = effect;
                        if (index > 0)//dont reuse the passed effect object throw a new one
                        {
                            go = Instantiate(effect);
                        }
                        go.transform.SetParent(base.transform, false);
                        // Unlike addToMeshes, this always sets the shape and does not check
                        // useShape.
                        var particle = go.GetComponent<ParticleSystem>();
                        var shape = particle.shape;

                        shape.shapeType = ParticleSystemShapeType.SkinnedMeshRenderer;

                        shape.skinnedMeshRenderer = r;
                        index++;
                    }
                }
                return true;
            }
            return false;
        }
    }
}
