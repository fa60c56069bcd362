using System.Collections;
using UnityEngine;

namespace Ricimi
{
    public class SpinWheel : MonoBehaviour
    {
        public AnimationCurve AnimationCurve;

        private bool m_spinning;

        /// <summary>
        /// Calls made during a spin are ignored.
        /// </summary>
        public void Spin()
        {
            if (!m_spinning)
                StartCoroutine(DoSpin());
        }

        private IEnumerator DoSpin()
        {
            m_spinning = true;

            float timer = 0f;
            // Angles are added to the current angle, so each spin turns 270 degrees further.
            float startAngle = transform.eulerAngles.z;

            float time = 3f;
            float maxAngle = 270f;

            while (timer < time)
            {
                // Evaluate and set the rotation of the object
                var angle = AnimationCurve.Evaluate(timer / time) * maxAngle;
                transform.eulerAngles = new Vector3(0f, 0f, angle + startAngle);

                timer += Time.deltaTime;

                yield return new WaitForEndOfFrame();
            }

            // Make sure the object's angle is the max angle at the end of the animation
            transform.eulerAngles = new Vector3(0f, 0f, maxAngle + startAngle);

            m_spinning = false;
        }
    }
}
