/*
 * Each frame copies PlayerMovement's CurrentSpeed and IsRunning into the Animator's Speed and
 * IsRunning parameters, and skips that while either reference is unset; TriggerAttack fires the
 * Attack trigger when called.
 */
using UnityEngine;

namespace _modules._PlayerMovement
{
    public class PlayerAnimation : MonoBehaviour
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private PlayerMovement _playerMovement;
        
        /// <summary>
        /// Parameter names are hashed once per instance, so the per-frame Set calls avoid string
        /// lookups.
        /// </summary>
        private readonly int _speedParam = Animator.StringToHash("Speed");
        private readonly int _isRunningParam = Animator.StringToHash("IsRunning");
        private readonly int _isFightingParam = Animator.StringToHash("IsFighting");
        private readonly int _attack = Animator.StringToHash("Attack");
        
        [Header("Animation Settings")]
        [SerializeField] private float runSpeedThreshold = 3f;

        private void Update()
        {
            UpdateAnimations();
        }

        private void UpdateAnimations()
        {
            if (_playerMovement == null || _animator == null) return;
            // CurrentSpeed is the controller's measured horizontal velocity, so it stays near zero
            // when walking into a wall.
            _animator.SetFloat(_speedParam, _playerMovement.CurrentSpeed);
            _animator.SetBool(_isRunningParam, _playerMovement.IsRunning);
        }

        public void TriggerAttack()
        {
            _animator.SetTrigger(_attack);
        }
    }
}
