/*
 * Keeps the camera at the fixed offset from the player measured at Start, which requires
 * Player.instance to exist at that point. Once the player is gone, UI.GameOver is called a single
 * time, guarded by isPlayerDeath.
 */
namespace CrowdCity
{
    using UnityEngine;
    using KR;
    using KR.Pattern.Observer;
    using DG.Tweening;
    using DG.Tweening.Core;
    using DG.Tweening.Plugins.Options;

    public class CameraFollow : MonoBehaviour
    {
        private Vector3 offset;
        bool isPlayerDeath;
        void Start()
        {
            offset = transform.position - Player.instance.transform.position;
        }

        void Update()
        {
            if (Player.instance)
            {
                transform.position = Player.instance.transform.position + offset;
            }
            else
            {
                if (!isPlayerDeath)
                {
                    UI.instance.GameOver();
                    isPlayerDeath = true;
                }
            }
        }
    }
}
