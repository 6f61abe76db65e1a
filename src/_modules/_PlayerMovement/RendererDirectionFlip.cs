/*
 * Mirrors the sprite to face the latest horizontal input: negative input flips it and positive
 * input unflips it.
 */
using UnityEngine;

namespace _modules._PlayerMovement
{
    public class RendererDirectionFlip : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer _spriteRenderer;
        [SerializeField] private PlayerMovement _playerMovement;

        private void Update()
        {
            if (_playerMovement == null || _spriteRenderer == null) return;
            
            // Разворот только если есть ввод
            if (Mathf.Abs( _playerMovement.HorizontalInput) < 0.01f) return;
            
            // Near-zero input has already returned, so the sprite keeps its last facing while
            // idle.
            _spriteRenderer.flipX = _playerMovement.HorizontalInput < 0f;
        }
    }
}
