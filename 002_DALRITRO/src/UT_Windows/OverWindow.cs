/*
 * Drives a two-stage end-of-battle result screen whose stages share this window's node tree.
 * OverStage1 shows a map rendered by a lazily created camera, the win or lose image and both
 * sides' percentages. Its state machine, advanced from OnUpdate, then switches to stage 2 after a
 * delay or a click, or in tutorial mode reveals a back button. OverStage2 lists both teams, counts
 * the session's points and shows the coin reward. OverWindow builds both stages and forwards show,
 * update and finalize to them, stage 1 first; the static IsTutorial flag links them.
 */
using UnityEngine;
using UnityEngine.UI;
using UT_Action;
using UT_Core;
using UT_Modules;
using UT_Utility;
using Assets.Target.App.Game.Battle.Configs;
using UT_Config;
using UT_Data;
using SC.Network;
using SC.Network.Http;
using Assets.Target.App.Game.Utility;
using DALRITRO.Basic.Trackers;
using Assets.Target.Common.Tools;
using System.Text;
using System.Collections.Generic;
using chameleon.sync.controllers.game.actors.role;

namespace UT_Windows
{
    public class OverWindow : Window
    {
        #region OverStage1
        public class OverStage1
        {
            /// <summary>
            /// None until a result arrives. hadResult and tutorial are set by the public update
            /// methods and each is consumed by one OnUpdate, which moves to stage2 or wait. The
            /// mask and back buttons respond only in those two states.
            /// </summary>
            private enum State
            {
                None,

                hadResult,
                stage2,

                tutorial,
                wait,
            }
            private OverModule m_module;
            private OverWindow m_window;
            private RawImage m_ImageMapContent;
            /// <summary>
            /// Camera object created on first use by EnsureGetMapCamera and destroyed in
            /// OnFinalize.
            /// </summary>
            private GameObject m_cameraGo;
            private GameObject m_go_hand;

            private State m_state;
            public OverStage1(OverModule module, OverWindow window)
            {
                m_module = module;
                m_window = window;
                // OnShow points the map camera at this raw image's texture, read as a
                // RenderTexture.
                m_ImageMapContent = m_window.GetComponent<RawImage>("stage1/rowimg_paint");
                m_window.AttachButton("stage1/btn_mask", OnClick_btn_mask);
                m_window.AttachButton("stage1/btn_back", OnClick_btn_back);
                m_go_hand = m_window.GetGameObject("stage1/btn_back/hand");
                m_state = State.None;
            }

            /// <summary>
            /// Destroys the map camera so the next show creates a fresh one, and resets the state
            /// so no pending transition carries over.
            /// </summary>
            public void OnFinalize()
            {
                if (null != m_cameraGo)
                {
                    MonoBehaviour.Destroy(m_cameraGo);
                    m_cameraGo = null;
                }
                m_state = State.None;
            }

            /// <summary>
            /// Resets stage 1 to a blank look: stage 2, the result images, the back button, the
            /// percentages and the hand hint are hidden, and the state is None. In SimpleMode stage
            /// 1 itself is hidden too.
            /// </summary>
            public void OnShow()
            {
                m_window.GetGameObject("stage1").SetActive(true);
                m_window.GetGameObject("stage2").SetActive(false);
                m_window.GetGameObject("stage1/img_win").SetActive(false);
                m_window.GetGameObject("stage1/img_lose").SetActive(false);
                m_window.GetGameObject("stage1/btn_back").SetActive(false);
                SetLeftAndRightViewVisible(false);
                var cameraComponent = EnsureGetMapCamera();
                cameraComponent.targetTexture = m_ImageMapContent.texture as RenderTexture;
                m_state = State.None;

                if(DebugToggles.SimpleMode)
                {
                    m_window.GetGameObject("stage1").SetActive(false);
                }

                m_go_hand.SetActive(false);
            }

            /// <summary>
            /// The state is replaced before anything is scheduled, so each pending state schedules
            /// work only once.
            /// </summary>
            public void OnUpdate(float deltaTime)
            {
                switch (m_state)
                {
                    case State.hadResult:
                        {
                            // Setting stage2 first enables the mask click, which lets the player
                            // skip the 3-second wait; SimpleMode switches at once.
                            m_state = State.stage2;
                            if(DebugToggles.SimpleMode)
                            {
                                SwitchStage();
                            }
                            else
                            {
                                // After 3 seconds the timer's last callback switches to stage 2,
                                // even if a mask click already did.
                                var act = TTimer.Create(3, null, null, (time) =>
                                {
                                    SwitchStage();
                                });
                                m_window.PostAction(act);
                            }

                        }
                        break;
                    case State.tutorial:
                        {
                            // The tutorial waits 1 second before showing the back button; clicks
                            // on it act only in the wait state set here.
                            m_state = State.wait;
                            var act = TTimer.Create(1, null, null, (time) =>
                            {
                                m_window.GetGameObject("stage1/btn_back").SetActive(true);
                            });
                            m_window.PostAction(act);
                        }
                        break;
                }
            }

            private void SetLeftAndRightViewVisible(bool visible)
            {
                m_window.GetGameObject("stage1/txt_left").SetActive(visible);
                m_window.GetGameObject("stage1/txt_right").SetActive(visible);
                m_window.GetGameObject("stage1/line_left").SetActive(visible);
                m_window.GetGameObject("stage1/line_right").SetActive(visible);
            }

            /// <summary>
            /// Creates the camera once. The loaded prefab agent is copied with Instantiate and then
            /// destroyed, so only the copy stays, parented under the scene root.
            /// </summary>
            private Camera EnsureGetMapCamera()
            {
                if (null != m_cameraGo)
                {
                    return m_cameraGo.GetComponent<Camera>();
                }
                var agentCamera = Agent.Create<Agent>(ManifestType.scene, "scenecommon/prefab/battleresultcamera", "正交相机战斗结果", Agent.scenes.gameObject);
                m_cameraGo = MonoBehaviour.Instantiate<GameObject>(agentCamera.gameObject);
                agentCamera.Destroy();

                var eulerY = 0.0f;
                // For faction 1 the yaw is turned 180 degrees; any other faction keeps a yaw of 0.
                var selfSessionLogicRole = chameleon.sync.controllers.game.actors.role.LogicRole.Self.Session.Faction;
                if (selfSessionLogicRole == 1)
                {
                    eulerY += 180f;
                }
                // Parenting with false keeps local values; world position and rotation are then
                // set directly.
                m_cameraGo.transform.SetParent(Agent.scenes.transform, false);
                m_cameraGo.transform.position = new Vector3(24.4f, 30, 42.0f);
                m_cameraGo.transform.rotation = Quaternion.Euler(90, eulerY, 90);
                return m_cameraGo.GetComponent<Camera>();
            }
            private void SwitchStage()
            {
                m_window.GetGameObject("stage1").SetActive(false);
                m_window.GetGameObject("stage2").SetActive(true);
            }

            /// <summary>
            /// Skips the wait only in state stage2, sending a tracking event first; clicks in any
            /// other state are ignored.
            /// </summary>
            private void OnClick_btn_mask(Button button, params object[] args)
            {
                if(m_state == State.stage2)
                {
                    GMTracker.Create(GMTracker.CategoryType.Battle).AppendSegment(GMTracker.SEGMENT_BATTLE_PVP_INPUT_CLICK).AppendSegment("resultMask").Send();
                    SwitchStage();
                }
            }

            /// <summary>
            /// In the wait state it sends a tracking event and asks the module to start the
            /// tutorial battle.
            /// </summary>
            private void OnClick_btn_back(Button button, params object[] args)
            {
                if (m_state == State.wait)
                {
                    GMTracker.Create(GMTracker.CategoryType.Battle).AppendSegment(GMTracker.SEGMENT_BATTLE_PVP_INPUT_CLICK).AppendSegment("resultBack").Send();
                    m_module.TutorialBattle();
                }
            }

            /// <summary>
            /// Scores are percentages from 0 to 100. The strictly higher side wins, so a tie shows
            /// the lose image, and fill is score/100. Example: 55.5 vs 44.5 shows the win image,
            /// fills 0.555 and 0.445, and reads "55.50%" and "44.50%".
            /// </summary>
            private void UpdateUI(float mySideScore, float otherSideScore, Color mySideColor, Color otherSideColor )
            {
                var winner = mySideScore > otherSideScore;
                m_window.GetGameObject("stage1/img_win").SetActive(winner);
                m_window.GetGameObject("stage1/img_lose").SetActive(!winner);

                m_window.SetImageFillAmount("stage1/line_left", mySideColor, mySideScore / 100f);
                m_window.SetImageFillAmount("stage1/line_right", otherSideColor, otherSideScore / 100f);

                var percentTextFormat = "{0}%";
                m_window.SetText("stage1/txt_left", string.Format(percentTextFormat, mySideScore.ToString("0.00")));
                m_window.SetText("stage1/txt_right", string.Format(percentTextFormat, otherSideScore.ToString("0.00")));

                SetLeftAndRightViewVisible(true);
            }

            /// <summary>
            /// Shows the result and sets hadResult, so the next OnUpdate schedules the switch to
            /// stage 2.
            /// </summary>
            public void UpdateBattleUI(float mySideScore, float otherSideScore, Color mySideColor, Color otherSideColor)
            {
                UpdateUI(mySideScore, otherSideScore, mySideColor, otherSideColor);
                m_state = State.hadResult;
            }

            /// <summary>
            /// The tutorial variant shows the hand hint and sets the shared IsTutorial flag that
            /// OverStage2.OnShow reads. It sets the tutorial state so OnUpdate reveals the back
            /// button instead of switching stages.
            /// </summary>
            public void UpdateTutorialUI(float mySideScore, float otherSideScore, Color mySideColor, Color otherSideColor)
            {
                m_go_hand.SetActive(true);
                OverWindow.IsTutorial = true;
                UpdateUI(mySideScore, otherSideScore, mySideColor, otherSideColor);
                m_state = State.tutorial;
            }
        }
        #endregion//OverStage1

        #region OverStage2
        public class OverStage2
        {
            private OverModule m_module;
            private OverWindow m_window;

            private GameObject m_go_btn_back;
            private RawImage m_img_role;
            private Text m_txt_addTrophy;
            private Animator m_animator_addTrophy;
            private Animator m_animator_layer_coin;

            private GameObject m_go_hand;

            /// <summary>
            /// Background colors for the local player's row on the winning or losing side; other
            /// rows stay black.
            /// </summary>
            private Color c_winColor = new Color(143 / 255f, 0, 74 / 255f);
            private Color c_loseColor = new Color(10 / 255f, 41 / 255f, 143 / 255f);
            private GameObject m_roleBooth;

            private RoleDisplay m_roleDisplay;

            /// <summary>
            /// Set by UpdateUI once every row is filled; UIAnimation waits for it.
            /// </summary>
            private bool m_hadResult;
            /// <summary>
            /// Guards UIAnimation so the trophy and points animation starts only once per result.
            /// </summary>
            private bool m_showAddTrophy;
            private OverModule.RoleData m_myRoleData;
            public OverStage2(OverModule module, OverWindow window)
            {
                m_module = module;
                m_window = window;

                var path = "stage2/btn_back";
                m_window.AttachButton(path, OnClick_btn_back);
                m_go_btn_back = m_window.GetGameObject(path);
                m_img_role = m_window.GetComponent<RawImage>("rimg_role");
                m_txt_addTrophy = m_window.GetComponent<Text>("txt_addTrophy");
                m_animator_addTrophy = m_window.GetComponent<Animator>("txt_addTrophy");
                m_animator_layer_coin = m_window.GetComponent<Animator>("layer_coin");

                m_go_hand = m_window.GetGameObject("stage2/btn_back/hand");
            }

            /// <summary>
            /// Destroys the booth object and releases the role display, then clears the result
            /// flags and data.
            /// </summary>
            public void OnFinalize()
            {
                if (null != m_roleBooth)
                {
                    MonoBehaviour.Destroy(m_roleBooth);
                    m_roleBooth = null;
                }
                if (null != m_roleDisplay)
                {
                    m_roleDisplay.Relese();
                    m_roleDisplay = null;
                }

                m_hadResult = false;
                m_showAddTrophy = false;
                m_myRoleData = null;
            }

            /// <summary>
            /// Resets stage 2 before any result arrives. Every team row under both layers is
            /// hidden, the trophy text is emptied and its animator set to idle, and the back
            /// button, trophy delta and coin layer are hidden.
            /// </summary>
            public void OnShow()
            {
                //重置所有隐藏
                var winTrans = m_window.GetGameObject("stage2/layer_win/item").transform;
                var loseTrans = m_window.GetGameObject("stage2/layer_lose/item").transform;
                for (int i = 0; i < winTrans.childCount; ++i)
                {
                    winTrans.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = 0; i < loseTrans.childCount; ++i)
                {
                    loseTrans.GetChild(i).gameObject.SetActive(false);
                }

                m_window.SetText("stage2/layer_trophy/Text", string.Empty);
                m_animator_addTrophy.Play("idle");

                m_go_btn_back.SetActive(false);
                m_txt_addTrophy.gameObject.SetActive(false);
                m_animator_layer_coin.gameObject.SetActive(false);
                m_hadResult = false;
                m_showAddTrophy = false;
                m_myRoleData = null;

                // UIAnimation never runs in SimpleMode, so the back button is shown here at once
                // and the trophy layer stays hidden.
                if (DebugToggles.SimpleMode)
                {
                    m_window.transform.Find("stage2/layer_trophy").gameObject.SetActive(false);
                    m_txt_addTrophy.gameObject.SetActive(false);
                    m_animator_layer_coin.gameObject.SetActive(false);
                    m_go_btn_back.SetActive(true);
                }

                // The hand hint follows IsTutorial as it stands at this moment, and the flag is
                // then cleared so it affects only one showing.
                m_go_hand.SetActive(OverWindow.IsTutorial);
                if (OverWindow.IsTutorial)
                {
                    OverWindow.IsTutorial = false;
                }
            }

            /// <summary>
            /// Checked every frame; the animation starts on its own once stage 2 is active and a
            /// result has arrived.
            /// </summary>
            public void OnUpdate(float deltaTime)
            {
                if(!DebugToggles.SimpleMode)
                {
                    UIAnimation();
                }
            }

            private void OnClick_btn_back(Button button, params object[] args)
            {
                m_module.QuitBattle();
            }

            private void SelectRole(int profession)
            {
                // Builds a role display for the profession's hero name and places it at the world
                // origin with no rotation and unit scale.
                m_roleDisplay = new RoleDisplay();
                m_roleDisplay.Init(null, HeroConfigManager.Instance.GetHeroNameById(profession));
                m_roleDisplay.Root.transform.position = Vector3.zero;
                m_roleDisplay.Root.transform.localRotation = Quaternion.Euler(Vector3.zero);
                m_roleDisplay.Root.transform.localScale = Vector3.one;
            }

            /// <summary>
            /// Loads the booth prefab, keeps an instantiated copy and destroys the agent. The booth
            /// camera renders only the "role" layer into the role raw image, and a scene light
            /// found by name is switched off if present. A null agent leaves m_roleBooth null.
            /// </summary>
            private void LoadRoleCamera()
            {
                var agentCamera = Agent.Create<Agent>(ManifestType.hero, "herocommon/prefab/herobooth", "Role展台", Agent.scenes.gameObject);
                if (agentCamera == null)
                {
                    return;
                }
                m_roleBooth = MonoBehaviour.Instantiate<GameObject>(agentCamera.gameObject);
                agentCamera.Destroy();

                var cameraComponent = m_roleBooth.transform.Find("Camera").GetComponent<Camera>();
                cameraComponent.cullingMask = 1 << LayerMask.NameToLayer("role");
                cameraComponent.targetTexture = m_img_role.texture as RenderTexture;

                var light = GameObject.Find("灯光")?.GetComponent<Light>();
                if (null != light)
                {
                    light.enabled = false;
                }
            }

            /// <summary>
            /// Fills row i under itemPath, for example "stage2/layer_win/item/item0" for i = 0,
            /// clearing and reusing one StringBuilder for each child path. Only the local player's
            /// row gets a colored background and the yellow head frame; the weapon image comes from
            /// the profession config.
            /// </summary>
            private void SetItem(bool isWinner, string itemPath, int i, OverModule.RoleData data)
            {
                var pathStringBuilder = new StringBuilder();
                var isMe = data.Id == BattleRoomAgent.singleton.PlayerSelf.getId();
                pathStringBuilder.Append(itemPath).Append(i);
                m_window.GetGameObject(pathStringBuilder.ToString()).SetActive(true);

                pathStringBuilder.Clear();
                pathStringBuilder.Append(itemPath).Append(i).Append("/img_bg");
                var colorBg = Color.black;
                if (isMe)
                {
                    colorBg = isWinner ? c_winColor : c_loseColor;
                }
                m_window.GetComponent<Image>(pathStringBuilder.ToString()).color = colorBg;

                pathStringBuilder.Clear();
                pathStringBuilder.Append(itemPath).Append(i).Append("/img_head_bg");
                m_window.GetComponent<Image>(pathStringBuilder.ToString()).color = !isMe ? Color.black : new Color(248f / 255f, 239f / 255f, 136f / 255f);

                pathStringBuilder.Clear();
                pathStringBuilder.Append(itemPath).Append(i).Append("/img_head");
                m_window.SetImage(pathStringBuilder.ToString(), BUNDLE_NAME, string.Format("stage2_head_{0}", data.Profession), false);

                pathStringBuilder.Clear();
                pathStringBuilder.Append(itemPath).Append(i).Append("/img_weapon");
                var config = Data.Find<DProfession>(data.Profession);
                m_window.SetImage(pathStringBuilder.ToString(), BUNDLE_NAME, string.Format("stage2_weapon_{0}", config.weapon), false);

                pathStringBuilder.Clear();
                pathStringBuilder.Append(itemPath).Append(i).Append("/txt_nickname");
                m_window.SetText(pathStringBuilder.ToString(), data.DisplayName);

                pathStringBuilder.Clear();
                pathStringBuilder.Append(itemPath).Append(i).Append("/txt_score");
                // The score reads like "120P" and the kill counts like "x3".
                m_window.SetText(pathStringBuilder.ToString(), string.Format("{0}P", data.Score));

                pathStringBuilder.Clear();
                pathStringBuilder.Append(itemPath).Append(i).Append("/txt_attackKill");
                m_window.SetText(pathStringBuilder.ToString(), string.Format("x{0}", data.AttKillCount));

                pathStringBuilder.Clear();
                pathStringBuilder.Append(itemPath).Append(i).Append("/txt_skillKill");
                m_window.SetText(pathStringBuilder.ToString(), string.Format("x{0}", data.SkillKillCount));
            }


            /// <summary>
            /// Fires once stage 2 is active, a result exists and the animation has not yet begun.
            /// It plays the delta text's run animation for its listed duration, back to idle at the
            /// end, and starts FallEnd after 0.5 seconds.
            /// </summary>
            private void UIAnimation()
            {
                if(m_window.GetGameObject("stage2").activeSelf && m_hadResult && !m_showAddTrophy)
                {
                    m_showAddTrophy = true;
                    var duration = DUIAnimation.GetDuration("txt_addTrophy", "run");
                    var act = TTimer.Create(duration, (val) =>
                    {
                        m_txt_addTrophy.gameObject.SetActive(true);
                        // Makes the text fully opaque, keeping its color, before the animation
                        // plays.
                        m_txt_addTrophy.color = new Color(m_txt_addTrophy.color.r, m_txt_addTrophy.color.g, m_txt_addTrophy.color.b, 1);
                        m_animator_addTrophy.Play("run");
                    }, null, (val) =>
                    {
                        m_animator_addTrophy.Play("idle");
                    });
                    m_window.RunAction(act);

                    // The delay is given in milliseconds and converted to seconds for the timer.
                    var tick = 500;
                    var actChange = TTimer.Create(tick/1000.0f, null, null, (val) =>
                    {
                        FallEnd();
                    });
                    m_window.RunAction(actChange);
                }
            }

            /// <summary>
            /// Counts the session's points from the current value to current plus this battle's
            /// points over 0.5 seconds, writing each step back into the session. Example: 1200 with
            /// +25 counts up to 1225; a negative gain counts down. Each value is truncated to long.
            /// </summary>
            private void FallEnd()
            {
                var sumSoFar = (float)HttpClient.singleton.Session.Points;
                var sum = (float)HttpClient.singleton.Session.Points + (float)m_myRoleData.Points;
                var act = TLerpFloat.Create(0.5f, sumSoFar, sum, val =>
                {
                    HttpClient.singleton.Session.Points = (long)val;
                    m_window.SetText("stage2/layer_trophy/Text", HttpClient.singleton.Session.Points.ToString());
                    m_window.SetImage("stage2/layer_trophy/trophy", "texture/rank.assetbundle", HttpClient.singleton.Session.title.item, false);
                }, val =>
                {
                    HttpClient.singleton.Session.Points = (long)val;
                    m_window.SetText("stage2/layer_trophy/Text", HttpClient.singleton.Session.Points.ToString());
                    m_window.SetImage("stage2/layer_trophy/trophy", "texture/rank.assetbundle", HttpClient.singleton.Session.title.item, false);
                    // The back button appears only when the count finishes.
                    m_go_btn_back.SetActive(true);
                });
                m_window.RunAction(act);

                // The coin text shows the room config's winScore or loseScore, picked by IsWinner,
                // with a leading plus.
                var roomid = BattleRoomAgent.singleton.Config.Mapid;
                var config = DRoom.GetRoom(roomid);
                var str = string.Format("+{0}", m_module.IsWinner ? config.winScore : config.loseScore);
                m_window.SetText("layer_coin/txt_coin", str);
                m_animator_layer_coin.gameObject.SetActive(true);
                m_animator_layer_coin.Play("Get_coin");
            }

            /// <summary>
            /// Loads the role booth only when the session profession is nonzero. The delta reads
            /// "+25" for 25, "+0" for zero and "-10" for -10. The local team goes under the win
            /// layer when IsWinner and under the lose layer otherwise, with the other team
            /// opposite. m_hadResult is set last, so UIAnimation starts only after every row is
            /// filled.
            /// </summary>
            public void UpdateUI(OverModule.RoleData myData, List<OverModule.RoleData> myDataList, List<OverModule.RoleData> otherDataList)
            {
                if(BattleRoomAgent.singleton.Session.Profession != 0)
                {
                    SelectRole(BattleRoomAgent.singleton.Session.Profession);
                    LoadRoleCamera();
                }

                m_myRoleData = myData;
                if (m_myRoleData.Points >= 0)
                {
                    var str = string.Format("+{0}", m_myRoleData.Points);
                    m_txt_addTrophy.text = str;
                }
                else if(m_myRoleData.Points < 0)
                {
                    var str = string.Format("-{0}", Mathf.Abs(m_myRoleData.Points));
                    m_txt_addTrophy.text = str;
                }

                m_window.SetText("stage2/layer_trophy/Text", HttpClient.singleton.Session.Points.ToString());
                m_window.SetImage("stage2/layer_trophy/trophy", "texture/rank.assetbundle", HttpClient.singleton.Session.title.item, false);

                var itemWinPath = "stage2/layer_win/item/item";
                var itemLosePath = "stage2/layer_lose/item/item";
                for (int i = 0; i < myDataList.Count; ++i)
                {
                    SetItem(m_module.IsWinner, m_module.IsWinner ? itemWinPath : itemLosePath, i, myDataList[i]);
                }
                for (int i = 0; i < otherDataList.Count; ++i)
                {
                    SetItem(!m_module.IsWinner, !m_module.IsWinner ? itemWinPath : itemLosePath, i, otherDataList[i]);
                }
                m_hadResult = true;
            }
        }
        #endregion//OverStage2

        /// <summary>
        /// Bundle for the head and weapon images set by SetItem.
        /// </summary>
        private const string BUNDLE_NAME = "texture/over.assetbundle";
        public OverStage1 Stage1 { get; set; }
        public OverStage2 Stage2 { get; set; }
        public const int DISPLAY_ROLE_ID = 9527;

        /// <summary>
        /// Static, so it survives between showings: stage 1's tutorial result sets it and stage 2's
        /// OnShow clears it.
        /// </summary>
        public static bool IsTutorial{ get; set; }

        private OverModule m_OverModule;

        public OverWindow() { }
        /// <summary>
        /// Both stages are built after base initialization and share this window and its
        /// OverModule.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();

            m_OverModule = this.m_module as OverModule;

            //1
            Stage1 = new OverStage1(m_OverModule, this);

            //2
            Stage2 = new OverStage2(m_OverModule, this);
        }

        /// <summary>
        /// Base finalization runs first; then each stage destroys its own camera objects and resets
        /// its state.
        /// </summary>
        protected override void OnFinalize()
        {
            base.OnFinalize();

            Stage1.OnFinalize();

            Stage2.OnFinalize();
        }

        /// <summary>
        /// Stage 1's reset runs before stage 2's and leaves stage 2's root hidden.
        /// </summary>
        protected override void OnShow()
        {
            base.OnShow();

            Stage1.OnShow();

            Stage2.OnShow();
        }

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);

            Stage1.OnUpdate(deltaTime);

            Stage2.OnUpdate(deltaTime);
        }

        /// <summary>
        /// Sets the color and fill of the Image at goPath; when no Image is returned, nothing
        /// changes.
        /// </summary>
        public void SetImageFillAmount(string goPath, Color color, float val)
        {
            var img = GetComponent<Image>(goPath);
            if (null != img)
            {
                img.color = color;
                img.fillAmount = val;
            }
        }
    }

}
