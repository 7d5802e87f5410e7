/*
 * Asset holding weighted character templates and enemy count bounds for an entity layer;
 * ConstructLayer passes it with the LevelMap to a new EntityLayer. CreateFrequencySpawnList
 * expands each spawn into Frequency copies of its template, so a uniform pick from the result is
 * weighted. For example, frequencies 3 and 1 give [A, A, A, B], which favours A three to one.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using VelmeLio.DataObjects;
namespace CalviLix.LevelGeneration.DataObjects {
    [CreateAssetMenu(fileName = "newEntityParameters",menuName = "VelmeLio/LevelGeneration/Entity Parameters")]
    public class EntityParameters : LayerParameters {

        [SerializeField]
        private EntitySpawn[] m_entitySpawns;
        public int MaxEnemyCount = 10;
        public int MinEnemyCount = 5;
        internal int GetEnemyCount() {
            // Random.Range excludes its integer upper bound, so the +1 makes MaxEnemyCount
            // reachable: bounds 5 and 10 yield 5 through 10.
            return UnityEngine.Random.Range(MinEnemyCount,MaxEnemyCount+1);
        }

        protected EntityParameters() :base() {

        }

        public CharacterTemplate[] CreateFrequencySpawnList() {
            Debug.Log("Creating Frequency Spawn List");
            List<CharacterTemplate> characters = new List<CharacterTemplate>();
            foreach(EntitySpawn sp in m_entitySpawns) {
                Debug.Log("Populating "+sp.Template.Id+" at frequency of "+sp.Frequency);
                // A zero frequency is only logged, and the loop below then adds no copies.
                if(sp.Frequency == 0) {
                    Debug.Log("Spawn has zero frequency in LevelParams: "+this.Id);
                }
                for(int i=0;i<sp.Frequency;i++) {
                    characters.Add(sp.Template);
                }
            }
            Debug.Log("Spawn List Created. Spawn Count: "+characters.Count);
            return characters.ToArray();
        }
        [Serializable]
        public class EntitySpawn {
            [SerializeField]
            private CharacterTemplate m_template;

            [SerializeField, Range(1,100)]
            private int m_frequency=1;
            public CharacterTemplate Template { get { return m_template; }}
            public int Frequency { get { return m_frequency; }}
        }

        public override LevelLayer ConstructLayer(LevelMap levelMap) {
            return new EntityLayer(levelMap,this);
        }
    }
}
