/*
 * Makes a pet follow its owner's character in the town. init picks a walking speed and a side
 * offset from the user, then minit waits for the pet view to load before setting mready, which
 * gates roundStep and Update. The petai coroutine checks the distance every 0.1 s and sets state 1
 * so Update walks the pet to a spot beside the character. In the other states Update applies the
 * one-frame push that PetCollider feeds in through roundStep. lockmotion and unlockmotion pause
 * and resume the following.
 */
using UnityEngine;
using System.Collections;

using PelroRex.Lib.View;
using PelroRex.Lib.Model;

using UnityEngine.Events;
using DG.Tweening;

namespace PelroRex.Town {
    public class PetAct : MonoBehaviour {
        [SerializeField]
        private GameObject pet;
        private UnityAction<bool> endpoint;

        /// <summary>
        /// Units per second used by MoveTowards in state 1: 8 for the local player's pet, 1 for
        /// other users' pets.
        /// </summary>
        private float mspeed;
        private float playermove;
        private bool mready;

        private Vector3 targetpos;

        private Transform targetf;
        private Transform thistf;

        private PetBehaviour ppv;
        /// <summary>
        /// 0 applies pushes, 1 walks to targetpos, 2 is set by lockmotion; Update handles every
        /// value other than 1 the same way as 0.
        /// </summary>
        private int state;
        /// <summary>
        /// Gap in x kept between pet and character when the pet stops walking: 1.7 if the user has
        /// chara2, else 0.95.
        /// </summary>
        private float moffset;
        /// <summary>
        /// Push for the current frame, written by roundStep and used up by Update.
        /// </summary>
        private Vector3 mdiff;

        void Awake() {
            mready = false;
            state = 0;

            ppv = pet.GetComponent<PetBehaviour>();
        }

        void Start() {
            Vector3 pos = gameObject.transform.position;
            pos.x += 0.001f;
            gameObject.transform.position = pos;
        }

        public void init(User user, GameObject target) {
            thistf = gameObject.transform;
            targetf = target.transform;

            if(user.ukind != UserKind.MYSELF) {
                mspeed = 1f;
            }
            else {
                mspeed = 8f;
            }

            if(user.chara2 != null) {
                moffset = 1.7f;
            }
            else {
                moffset = 0.95f;
            }

            StartCoroutine(minit(user.pet));
        }

        IEnumerator minit(TamaPet pet) {
            yield return ppv.init(pet);

            ppv.gotoAndPlay("idle", true);
            // Started by name so that StopCoroutine("petai") in lockmotion can stop it.
            StartCoroutine("petai");
            mready = true;
        }

        public void roundStep(Vector3 diff, float dist) {
            if(!mready) {
                return;
            }

            // The sign of the cross product's y picks the side, turning the unsigned Vector3.Angle
            // into a signed one; for example, a diff straight along forward gives 0, so the
            // rotation below is 180 degrees and the push points away from the other collider.
            Vector3 cross = Vector3.Cross(targetf.forward, diff);
            float angle = Vector3.Angle(targetf.forward, diff) * (cross.y<0 ? -1 : 1);

            // The factor (1.5 - dist) makes the push stronger the closer the other bounds are:
            // dist 0.5 gives 1.0 × deltaTime, and beyond 1.5 the sign flips.
            mdiff = Quaternion.Euler(0,180+angle/10, 0) * diff * Time.deltaTime * (1.5f - dist);
            // Only z is kept, so the push moves the pet along the z axis alone.
            mdiff.y = 0;
            mdiff.x = 0;
        }

        void Update() {
            if(!mready) {
                return;
            }

            switch(state) {
                //diff mode
                default:
                    // mdiff is cleared after use, so a push lasts one frame and continues only
                    // while PetCollider keeps calling roundStep.
                    thistf.position += mdiff;
                    mdiff = Vector3.zero;
                    break;

                //move mode
                case 1:
                    thistf.position = Vector3.MoveTowards(thistf.position, targetpos, mspeed * Time.deltaTime);
                    // MoveTowards returns targetpos exactly once it is within one step, so the
                    // exact comparison ends the walk.
                    if(thistf.position == targetpos) {
                        state = 0;
                        // The label checks stop the looping animation from restarting every frame.
                        if(ppv.nowlabel != "idle") {
                            ppv.gotoAndPlay("idle", true);
                        }
                    }
                    else {
                        if(ppv.nowlabel != "walk") {
                            ppv.gotoAndPlay("walk", true);
                        }
                    }
                    break;
            }

            //pet dir
            Vector3 scale = ppv.gameObject.transform.localScale;
            // Flips the x scale so that it is negative while the pet is left of the character and
            // positive while it is right; equal x leaves it unchanged.
            if(thistf.position.x < targetf.position.x && scale.x > 0
             || thistf.position.x > targetf.position.x && scale.x < 0) {
                scale.x *= -1;
            }
            ppv.gameObject.transform.localScale = scale;
        }

        IEnumerator petai() {
            while(true) {
                float dis = Vector3.Distance(targetf.position, thistf.position);
                // Only a gap above 2 starts a walk. For example, a character at x 5 and a pet at x
                // 1 with moffset 0.95 give targetpos x 4.05, on the pet's side, at the pet's own
                // y.
                if(dis > 2) {
                    state = 1;
                    if(targetf.position.x > thistf.position.x) {
                        targetpos = new Vector3(targetf.position.x-moffset, thistf.position.y, targetf.position.z);
                    }
                    else {
                        targetpos = new Vector3(targetf.position.x+moffset, thistf.position.y, targetf.position.z);
                    }
                }

                yield return new WaitForSeconds(0.1f);
            }
        }

        //ゆれ
        public void lockmotion(string label) {
            // State 2 stops both walking and pushes until unlockmotion restores state 0 and
            // restarts following.
            state = 2;
            if(ppv.nowlabel != label) {
                ppv.gotoAndPlay(label, true);
            }
            // Stopping petai keeps it from setting state back to 1 while the motion is locked.
            StopCoroutine("petai");
        }
        public void unlockmotion() {
            state = 0;
            if(ppv.nowlabel != "idle") {
                ppv.gotoAndPlay("idle", true);
            }
            StartCoroutine("petai");
        }
    }

}
