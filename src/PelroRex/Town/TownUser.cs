/*
 * Binds a user to their character and pet and tracks the one stamp shown for that user. init sets
 * up the character, and activates and sets up the pet only when the user has one. A new stamp
 * destroys the one still shown, while OnStampEnd only drops the reference because the stamp
 * destroys itself.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using PelroRex.Lib.Model;

namespace PelroRex.Town {
    public class TownUser : MonoBehaviour, IStamper {
        protected User muser;

        public CharaAct charaAct;
        public PetAct petAct;

        private GameObject mstamp;

        public User user {
            get {
                return muser;
            }
        }

        void Awake() {
            mstamp = null;
        }

        void Start() {

        }

        public void OnStampStart(GameObject stamp) {
            if(mstamp != null) {
                Destroy(mstamp);
            }
            mstamp = stamp;
        }

        public void OnStampEnd() {
            mstamp = null;
        }

        public void OnStampDelete() {
            if(mstamp != null) {
                Destroy(mstamp);
            }
        }

        public void init(User user) {
            muser = user;

            charaAct.init(muser);
            if(muser.pet != null) {
                // The pet is activated before init because PetAct starts coroutines, and Unity
                // refuses to start them on an inactive object.
                petAct.gameObject.SetActive(true);
                petAct.init(muser, charaAct.gameObject);
            }
            else {
                petAct.gameObject.SetActive(false);
            }
        }

        public bool GetReady() {
            return charaAct.GetReady();
        }
    }
}
