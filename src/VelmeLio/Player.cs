/*
 * Holds the player's human entity, golem entity and an inventory manager, and builds the human
 * character from a template in the player faction. Creating it fires OnCreated once, then clears
 * that event so handlers never run again.
 */
using VelmeLio.Entity;
using VelmeLio.Inventory;

using UnityEngine;

namespace VelmeLio {
    public class Player {
        private BaseEntity m_playerHumanEntity;
        private GolemEntity m_playerGolemEntity;
        private InventoryManager m_inventoryManger;

        public InventoryManager InventoryManager {
            get {
                // Built on first read, then the same instance is returned.
                if (m_inventoryManger == null) {
                    m_inventoryManger = new InventoryManager();
                }
                return m_inventoryManger;
            }
        }

        public BaseEntity HumanEntity => m_playerHumanEntity;
        public GolemEntity GolemEntity => m_playerGolemEntity;

        public event System.Action<BaseEntity> OnCreated;

        private void invokePlayerCreated() {

            CalviLix.Util.ULog.Log("Invoke Player Created", CalviLix.Util.ULog.Verbose.Debug, "PLAYER");

            if (OnCreated != null) {
                OnCreated.Invoke(this.m_playerHumanEntity);
            }

            // Dropping subscribers means a later CreateCharacter call notifies only handlers added
            // after this point.
            OnCreated = null;
        }

        public VelmeLio.Entity.BaseEntity CreateCharacter(DataObjects.CharacterTemplate template) {

            m_playerHumanEntity = BaseEntity.CreateEntity(template, ExplorationGame.Faction.PLAYER);

            // Called after assignment so handlers receive the new entity.
            invokePlayerCreated();

            return m_playerHumanEntity;
        }


        public GameObject HumanActorPrefab {
            get {
                // Precondition: IsCreated must be true, since HumanEntity is null before
                // CreateCharacter.
                return HumanEntity.CharacterPrefab;
            }
        }

        public bool IsCreated {
            get {
                return this.HumanEntity != null;
            }
        }
    }
}
