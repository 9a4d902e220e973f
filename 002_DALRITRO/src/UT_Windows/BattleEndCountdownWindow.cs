/*
 * Shows a battle-end countdown overlay: a "60s" image and one- or two-digit number images, each
 * faded through its alpha by a TLerpFloat action posted to the window. OnInitialize looks up the
 * four images, OnShow hides them all, and Countdown60s or SetCountdown then builds an action whose
 * first callback shows and loads the images, whose middle callback only changes alpha, and whose
 * last callback hides them again.
 */
using UnityEngine;
using UT_Action;
using UT_Core;
using UnityEngine.UI;
using System;

namespace UT_Windows
{
    public class BattleEndCountdownWindow : Window
    {
        const string BUNDLE_NAME = "texture/battleendcountdown.assetbundle";

        Image m_img_60s;
        Image m_img_num_ten;
        Image m_img_num_one;
        Image m_img_num_only_one;

        public BattleEndCountdownWindow() { }

        /// <summary>
        /// The image fields are only set here, so the other methods depend on this having run
        /// first.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            m_img_60s = GetComponent<Image>("img_60s");
            m_img_num_ten = GetComponent<Image>("img_num_ten");
            m_img_num_one = GetComponent<Image>("img_num_one");
            m_img_num_only_one = GetComponent<Image>("img_num_only_one");
        }

        /// <summary>
        /// Hides every image so nothing appears until a countdown method posts an action.
        /// </summary>
        protected override void OnShow()
        {
            base.OnShow();
            m_img_60s.gameObject.SetActive(false);
            m_img_num_ten.gameObject.SetActive(false);
            m_img_num_one.gameObject.SetActive(false);
            m_img_num_only_one.gameObject.SetActive(false);
        }

        public void Countdown60s()
        {
            // Keeps the image's RGB and replaces only its alpha with the lerped value.
            Action<float> action60s = (val) =>
                {
                    m_img_60s.color = new Color(m_img_60s.color.r, m_img_60s.color.g, m_img_60s.color.b, val);
                };
            TLerpFloat act = TLerpFloat.Create(1f, 1f, 0f,
                                               (val) =>
                                               {
                    m_img_60s.gameObject.SetActive(true);
                    action60s(val);
                }, action60s, (val) =>
                {
                    action60s(val);
                    m_img_60s.gameObject.SetActive(false);
                });
            PostAction(act);
        }

        /// <summary>
        /// Splits sec into digits, e.g. 37 gives tens 3 and ones 7 on the two-image pair, while 5
        /// gives tens 0, so only the single-digit image shows sprite "5".
        /// </summary>
        public void SetCountdown(int sec)
        {
            var tenVal = sec / 10;
            var oneVal = sec % 10;
            var hadTen = tenVal > 0;

            // Alpha is set on all three number images, hidden or not, so whichever layout is
            // active fades.
            Action<float> actionTenAndOne = (val) =>
                {
                    m_img_num_ten.color = new Color(m_img_num_ten.color.r, m_img_num_ten.color.g, m_img_num_ten.color.b, val);
                    m_img_num_one.color = new Color(m_img_num_one.color.r, m_img_num_one.color.g, m_img_num_one.color.b, val);
                    m_img_num_only_one.color = new Color(m_img_num_only_one.color.r, m_img_num_only_one.color.g, m_img_num_only_one.color.b, val);
                };
            TLerpFloat act = TLerpFloat.Create(1f, 1f, 0f,
                                               (val) =>
                                               {
                    // Digit sprites are looked up in the bundle by the digit's own text as the
                    // asset name.
                    var tLetImage = AssetLoader.LoadAsset<Sprite>(ManifestType.window, BUNDLE_NAME, tenVal.ToString());
                    var oLetImage = AssetLoader.LoadAsset<Sprite>(ManifestType.window, BUNDLE_NAME, oneVal.ToString());
                    m_img_num_ten.gameObject.SetActive(hadTen);
                    m_img_num_one.gameObject.SetActive(hadTen);
                    m_img_num_only_one.gameObject.SetActive(!hadTen);
                    if (hadTen)
                    {
                        m_img_num_ten.sprite = tLetImage;
                        m_img_num_one.sprite = oLetImage;
                    }
                    else
                    {
                        m_img_num_only_one.sprite = oLetImage;
                    }
                    actionTenAndOne(val);
                },
                                               actionTenAndOne,
                                               (val) =>
                    {
                        actionTenAndOne(val);
                        m_img_num_ten.gameObject.SetActive(false);
                        m_img_num_one.gameObject.SetActive(false);
                        m_img_num_only_one.gameObject.SetActive(false);
                    });
            PostAction(act);
        }
    }
}
