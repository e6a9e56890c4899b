/*
 * Turns InputConfig.config keys and CrossPlatformInputManager buttons and axes into one set of
 * inputs per frame. Update resolves a single horizontal and vertical direction, flags newly
 * pressed directions, detects double taps, and sends the result to the ArminBehaviour on this
 * object and to Engine.UpdateButtons. The previous directions and last fresh-press times persist
 * between frames, so edge and double-tap detection rely on this order within Update.
 */
using System;
using UnityEngine;

namespace UnityStandardAssets._2D
{
    [RequireComponent(typeof (ArminBehaviour))]
    public class UserControl : MonoBehaviour
    {
        private ArminBehaviour m_Character;
        private bool m_Jump;
		private bool attackDown;
		/// <summary>
		/// True when right was pressed more recently than left; decides which wins while both are
		/// held.
		/// </summary>
		private bool lastRight = false;
		bool roll = false;

		private Helpers.H_Input h;
		private Helpers.V_Input v;
		private Helpers.H_Input ph;
		private Helpers.V_Input pv;

		private Helpers.H_Input doubleTap;

		private bool pressed_h;
		private bool pressed_v;

		private float pressedRight;
		private float pressedLeft;

        private void Awake()
        {
            m_Character = GetComponent<ArminBehaviour>();
        }

        private void Update()
        {

			//PROCEED!!
			Engine.proceed = Input.GetButtonDown("Jump") || UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown("Attack") || Input.GetKeyDown(InputConfig.config.jumpKey)  || Input.GetKeyDown(InputConfig.config.attackKey);

			//FAAAAST!
			Engine.fast = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown("Jump") || UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown("Attack") || Input.GetKeyDown(InputConfig.config.jumpKey)  || Input.GetKeyDown(InputConfig.config.attackKey);

			// GetButtonDown and GetKeyDown are true only on the frame of the press.
			attackDown = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown("Attack") || Input.GetKeyDown(InputConfig.config.attackKey);
			roll = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown("Roll") || Input.GetKeyDown(InputConfig.config.rollKey);
			m_Jump =  UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown("Jump") || Input.GetKeyDown(InputConfig.config.jumpKey);

			// FIND HORIZONTAL INPUTS
			if(Input.GetKeyDown(InputConfig.config.rightKey)) {
				lastRight = true;
			}
			if(Input.GetKeyDown(InputConfig.config.leftKey)) {
				lastRight = false;
			}
			// With both keys held the later press wins: pressing right, then left while still
			// holding right, gives Left from both blocks. A nonzero Horizontal axis acts like a
			// held key on that side.
			if(UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxisRaw("Horizontal") > 0 || Input.GetKey(InputConfig.config.rightKey))
			{ 
				if(lastRight || !Input.GetKey(InputConfig.config.leftKey)) {
					h = Helpers.H_Input.Right;
				} else {
					h = Helpers.H_Input.Left;
				}
			}
			if(UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxisRaw("Horizontal") < 0 || Input.GetKey(InputConfig.config.leftKey)) 
			{ 
				if(!lastRight || !Input.GetKey(InputConfig.config.rightKey)) {
					h = Helpers.H_Input.Left;
				} else {
					h = Helpers.H_Input.Right;
				}
			}
			// None needs the axis to be exactly 0 and both keys up.
			if(Math.Abs(UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxisRaw("Horizontal")) == 0f && !Input.GetKey(InputConfig.config.leftKey) && !Input.GetKey(InputConfig.config.rightKey)) 
			{ 
				h = Helpers.H_Input.None; 
			}

			// A fresh press (previous frame None) within 0.2 unscaled seconds of the previous
			// fresh press on that side is a double tap: presses at 1.00 and 1.15 qualify. The
			// times read here are still from earlier presses, as they update only further down.
			doubleTap = Helpers.H_Input.None;
			if(h == Helpers.H_Input.Right && ph == Helpers.H_Input.None) {
				if((Time.unscaledTime - pressedRight) < 0.2f) {
					doubleTap = Helpers.H_Input.Right;
				}
			} 
			if(h == Helpers.H_Input.Left && ph == Helpers.H_Input.None) {
				if((Time.unscaledTime - pressedLeft) < 0.2f) {
					doubleTap = Helpers.H_Input.Left;
				}
			} 


			//FIND VERTICAL INPUTS
			if(UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxisRaw("Vertical") < -0.2f || Input.GetKey(InputConfig.config.downKey)) 
			{ 
				// Axis values within 0.2 of zero count as none, and Down is tested first, so it
				// wins over Up.
				v = Helpers.V_Input.Down;
			}
			else if(UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxisRaw("Vertical") > 0.2f || Input.GetKey(InputConfig.config.upKey)) 
			{ 
				v = Helpers.V_Input.Up;
			} 
			else 
			{ 
				v = Helpers.V_Input.None;
			}

			bool attack = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown("Attack") || Input.GetKeyDown(InputConfig.config.attackKey);
			// These follow whether LB/RB are held; the cycle flags below mark only the press frame
			// of the same inputs.
			bool spells = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButton("LB") || Input.GetKey(InputConfig.config.spellsKey);
			bool rations = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButton("RB") || Input.GetKey(InputConfig.config.rationsKey);

			bool cycleSpellLeft = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown("LB") || Input.GetKeyDown(InputConfig.config.spellsKey);
			bool cycleSpellRight = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown("RB") || Input.GetKeyDown(InputConfig.config.rationsKey);
				
			// True only on the frame a direction becomes non-None or changes, including a direct
			// switch between Left and Right.
			pressed_h = (h != Helpers.H_Input.None && h != ph) ? true : false;
			pressed_v = (v != Helpers.V_Input.None && v != pv) ? true : false;

            m_Character.updateButtons(v, pressed_v, h, pressed_h, m_Jump, attack, attackDown, roll, doubleTap);	

			Engine.UpdateButtons (pressed_v, pressed_h, roll, m_Jump, spells, rations, cycleSpellLeft, cycleSpellRight);

			if(doubleTap != Helpers.H_Input.None) {
				pressedRight = Time.unscaledTime - 1;
				pressedLeft = Time.unscaledTime - 1;
			}
			if(h == Helpers.H_Input.Right && ph == Helpers.H_Input.None) {
				pressedRight = Time.unscaledTime;
			} 
			if(h == Helpers.H_Input.Left && ph == Helpers.H_Input.None) {
				pressedLeft = Time.unscaledTime;
			} 
			// Runs after the press times were refreshed, so after a double tap both stay a second
			// in the past and the next tap starts a new pair; the earlier identical reset is
			// overwritten for the pressed side.
			if(doubleTap != Helpers.H_Input.None) {
				pressedRight = Time.unscaledTime - 1;
				pressedLeft = Time.unscaledTime - 1;
			}
			doubleTap = Helpers.H_Input.None;
	        
			// Stored last, so the next Update compares against this frame.
			ph = h;
			pv = v;
        }

        private void FixedUpdate()
        {
        }
    }
}
