/*
 * Dialog that shows one grade's logo and frame, each loaded through an ArenaImageLoader callback
 * in Setup. OK and back both only play TwPos, and Destroy removes the dialog's GameObject.
 */
using UnityEngine;

namespace ArenaMatch
{
    public class GradeDownDialog : MonoBehaviour
    {
        [Header("---ダイアログ移動コンポーネント---")]
        [SerializeField]
        private TweenPosition TwPos;

        [Header("---所属グレードの名前---")]
        [SerializeField]
        private UITexture GradeNameTexture;

        [SerializeField]
        [Header("---所属グレードのフレーム---")]
        private UITexture GradeFrameTexture;

        public void Setup(int _gradeId)
        {
            ArenaImageLoader.LoadImage(
                ArenaScene.GetGroupLogoImage(_gradeId),
                (Texture2D tex) =>
                {
                    GradeNameTexture.mainTexture = tex;
                    GradeNameTexture.MakePixelPerfect();
                    // The logo is scaled to 90% after MakePixelPerfect sets its size.
                    this.GradeNameTexture.gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
                });

            ArenaImageLoader.LoadImage(
                ArenaScene.GetGroupBackPanelImage(_gradeId),
                (Texture2D tex) =>
                {
                    GradeFrameTexture.mainTexture = tex;
                    GradeFrameTexture.MakePixelPerfect();
                });
        }

        public void OnClickOK()
        {
            TwPos.Play();
        }

        public void Destroy()
        {
            // The one-argument call resolves to UnityEngine.Object.Destroy, not back to this
            // parameterless method.
            Destroy(gameObject);
        }

        public void Back()
        {
            OnClickOK();
        }
    }
}
