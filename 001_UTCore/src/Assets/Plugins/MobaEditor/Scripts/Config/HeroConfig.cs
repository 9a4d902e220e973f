/*
 * Stores a hero's model, audio and effect settings as parallel lists that Unity can serialize, and
 * rebuilds keyed dictionaries from them after each load. Each category has a key list, and index i
 * of that list lines up with entry i of every value list in the same category. AddX and RemoveX
 * change all lists of a category together so that alignment holds. When deserialization finishes,
 * SyncData first pads or cuts every value list to its key list's length. Only then do the CopyTo
 * methods read the lists by index into ModelDict, AudioDict and EffectDict.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Plugins.MobaEditor.Scripts.Config
{
    /// <summary>
    /// Implements ISerializationCallbackReceiver so Unity calls OnAfterDeserialize after it fills
    /// the list fields. Unity's serializer does not store Dictionary fields, so the three
    /// dictionaries exist only as lookups rebuilt from the lists.
    /// </summary>
    public class HeroConfig : MonoBehaviour, ISerializationCallbackReceiver
    {
        public string Describe = string.Empty;
        public Vector3 Scale = Vector3.one;
        /// <summary>
        /// Key list for models; its length fixes how many entries the three bundle-name lists below
        /// hold after SyncModel.
        /// </summary>
        public List<string> ModelKeyList = new List<string>();
        public List<string> BoneAssetBundleNameList = new List<string>();
        public List<string> SkinAssetBundleNameList = new List<string>();
        public List<string> WeaponAssetBundleNameList = new List<string>();
        /// <summary>
        /// Built from the lists by CopyToModelDict. Edits made directly here are not written back
        /// to the lists, so the next deserialization clears and replaces them.
        /// </summary>
        public Dictionary<string, ModelConfig> ModelDict = new Dictionary<string, ModelConfig>();

        /// <summary>
        /// One model row, gathered from the same index of the four model lists.
        /// </summary>
        public class ModelConfig
        {
            public string Name;
            public string BoneAssetBundleName;
            public string SkinAssetBundleName;
            public string WeaponAssetBundleName;
        }

        public List<string> AudioKeyList = new List<string>();
        public List<string> AudioAssetBundleNameList = new List<string>();
        public List<bool> AudioLoopList = new List<bool>();
        public List<float> AudioSpatialBlendList = new List<float>();
        public List<float> AudioVolumeList = new List<float>();
        public Dictionary<string, AudioConfig> AudioDict = new Dictionary<string, AudioConfig>();

        public class AudioConfig
        {
            public string Name;
            public string AssetBundleName;
            public bool Loop;
            /// <summary>
            /// Defaults of 1 match what AddAudio puts in the lists; CopyToAudioDict overwrites them
            /// with the stored values anyway.
            /// </summary>
            public float SpatialBlend = 1f;
            public float Volume = 1f;
        }

        public List<string> EffectKeyList = new List<string>();
        public List<string> EffectAssetBundleNameList = new List<string>();
        public List<EffectBindType> EffectBindTypeList = new List<EffectBindType>();
        public List<string> EffectBindTargetList = new List<string>();
        public List<Vector3> EffectPositionOffsetList = new List<Vector3>();
        public List<Vector3> EffectRotateOffsetList = new List<Vector3>();
        public List<EffectPlayMode> EffectPlayModeList = new List<EffectPlayMode>();
        public List<float> EffectDurationList = new List<float>();
        public List<bool> EffectInvertColorList = new List<bool>();
        public Dictionary<string, EffectConfig> EffectDict = new Dictionary<string, EffectConfig>();

        public class EffectConfig
        {
            public string Name;
            public string AssetBundleName;
            public EffectBindType BindType;
            public string BindTarget;
            public Vector3 PositionOffset;
            public Vector3 RotateOffset;
            public EffectPlayMode PlayMode;
            public float Duration;
            public bool InvertColor;
        }

        public enum EffectBindType
        {
            Alone, Bind, BindIgnoreRot
        }

        public enum EffectPlayMode
        {
            /// <summary>
            /// The underlying values are 0, 1 and 2. Cover and Ignore share the numbers of Replace
            /// and Only, so a stored value cannot tell which of the two names was chosen.
            /// </summary>
            Add, Replace, Only,
            // The player's names for the same modes.
            Cover = Replace, Ignore = Only
        }

        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            // SyncData must run first. The copy loops index every value list up to the key list's
            // count, so a shorter value list would throw ArgumentOutOfRangeException.
            this.SyncData();
            this.CopyToModelDict();
            this.CopyToAudioDict();
            this.CopyToEffectDict();
        }

        private void CopyToModelDict()
        {
            // Clearing drops entries for keys removed since the last load.
            this.ModelDict.Clear();
            for (var index = 0; index < this.ModelKeyList.Count; index++)
            {
                var model = new ModelConfig();
                model.Name = this.ModelKeyList[index];
                model.BoneAssetBundleName = this.BoneAssetBundleNameList[index];
                model.SkinAssetBundleName = this.SkinAssetBundleNameList[index];
                model.WeaponAssetBundleName = this.WeaponAssetBundleNameList[index];
                // Indexer assignment rather than Add, so a repeated key does not throw and the
                // later index wins. Example: keys "0","1","0" leave two entries, with "0" holding
                // the third row's bundle names.
                this.ModelDict[this.ModelKeyList[index]] = model;
            }
            // TrimExcess only shrinks each list's spare capacity; contents and order stay the
            // same.
            this.ModelKeyList.TrimExcess();
            this.BoneAssetBundleNameList.TrimExcess();
            this.SkinAssetBundleNameList.TrimExcess();
            this.WeaponAssetBundleNameList.TrimExcess();
        }

        public void AddModel()
        {
            // The new key is the count before adding, so three models give key "3". After a
            // removal the count drops: keys "0","1","2" minus index 0 leave "1","2", and the next
            // AddModel produces "2" again.
            this.ModelKeyList.Add(this.ModelKeyList.Count.ToString());
            this.BoneAssetBundleNameList.Add(string.Empty);
            this.SkinAssetBundleNameList.Add(string.Empty);
            this.WeaponAssetBundleNameList.Add(string.Empty);
        }

        /// <summary>
        /// index must be valid for every model list; List.RemoveAt throws
        /// ArgumentOutOfRangeException otherwise.
        /// </summary>
        public void RemoveModel(int index)
        {
            this.ModelKeyList.RemoveAt(index);
            this.BoneAssetBundleNameList.RemoveAt(index);
            this.SkinAssetBundleNameList.RemoveAt(index);
            this.WeaponAssetBundleNameList.RemoveAt(index);
        }

        private void SyncModel()
        {
            // The key list is the reference length; value lists are fitted to it, never the other
            // way round.
            this.SyncList(this.ModelKeyList, this.BoneAssetBundleNameList);
            this.SyncList(this.ModelKeyList, this.SkinAssetBundleNameList);
            this.SyncList(this.ModelKeyList, this.WeaponAssetBundleNameList);
        }

        private void CopyToAudioDict()
        {
            this.AudioDict.Clear();
            for (var index = 0; index < this.AudioKeyList.Count; index++)
            {
                var audio = new AudioConfig();
                audio.Name = this.AudioKeyList[index];
                audio.AssetBundleName = this.AudioAssetBundleNameList[index];
                audio.Loop = this.AudioLoopList[index];
                audio.SpatialBlend = this.AudioSpatialBlendList[index];
                audio.Volume = this.AudioVolumeList[index];
                this.AudioDict[this.AudioKeyList[index]] = audio;
            }
            this.AudioKeyList.TrimExcess();
            this.AudioAssetBundleNameList.TrimExcess();
            this.AudioLoopList.TrimExcess();
            this.AudioSpatialBlendList.TrimExcess();
            this.AudioVolumeList.TrimExcess();
        }

        public void AddAudio()
        {
            this.AudioKeyList.Add(this.AudioKeyList.Count.ToString());
            this.AudioAssetBundleNameList.Add(string.Empty);
            this.AudioLoopList.Add(false);
            // New audio rows start at full spatial blend and volume, unlike rows padded by
            // SyncList, which get 0f.
            this.AudioSpatialBlendList.Add(1f);
            this.AudioVolumeList.Add(1f);
        }

        public void RemoveAudio(int index)
        {
            this.AudioKeyList.RemoveAt(index);
            this.AudioAssetBundleNameList.RemoveAt(index);
            this.AudioLoopList.RemoveAt(index);
            this.AudioSpatialBlendList.RemoveAt(index);
            this.AudioVolumeList.RemoveAt(index);
        }

        private void SyncAudio()
        {
            this.SyncList(this.AudioKeyList, this.AudioAssetBundleNameList);
            this.SyncList(this.AudioKeyList, this.AudioLoopList);
            this.SyncList(this.AudioKeyList, this.AudioSpatialBlendList);
            this.SyncList(this.AudioKeyList, this.AudioVolumeList);
        }

        private void CopyToEffectDict()
        {
            this.EffectDict.Clear();
            for (var index = 0; index < this.EffectKeyList.Count; index++)
            {
                EffectConfig effect = new EffectConfig();
                effect.Name = this.EffectKeyList[index];
                effect.AssetBundleName = this.EffectAssetBundleNameList[index];
                effect.BindType = this.EffectBindTypeList[index];
                effect.BindTarget = this.EffectBindTargetList[index];
                effect.PositionOffset = this.EffectPositionOffsetList[index];
                effect.RotateOffset = this.EffectRotateOffsetList[index];
                effect.PlayMode = this.EffectPlayModeList[index];
                effect.Duration = this.EffectDurationList[index];
                effect.InvertColor = this.EffectInvertColorList[index];
                this.EffectDict[this.EffectKeyList[index]] = effect;
            }
            this.EffectKeyList.TrimExcess();
            this.EffectAssetBundleNameList.TrimExcess();
            this.EffectBindTypeList.TrimExcess();
            this.EffectBindTargetList.TrimExcess();
            this.EffectPositionOffsetList.TrimExcess();
            this.EffectRotateOffsetList.TrimExcess();
            this.EffectPlayModeList.TrimExcess();
            this.EffectDurationList.TrimExcess();
            this.EffectInvertColorList.TrimExcess();
        }

        public void AddEffect()
        {
            this.EffectKeyList.Add(this.EffectKeyList.Count.ToString());
            this.EffectAssetBundleNameList.Add(string.Empty);
            // New effects stand alone with zero offsets, the Add play mode, zero duration and no
            // color inversion.
            this.EffectBindTypeList.Add(EffectBindType.Alone);
            this.EffectBindTargetList.Add(string.Empty);
            this.EffectPositionOffsetList.Add(Vector3.zero);
            this.EffectRotateOffsetList.Add(Vector3.zero);
            this.EffectPlayModeList.Add(EffectPlayMode.Add);
            this.EffectDurationList.Add(0f);
            this.EffectInvertColorList.Add(false);
        }

        public void RemoveEffect(int index)
        {
            this.EffectKeyList.RemoveAt(index);
            this.EffectAssetBundleNameList.RemoveAt(index);
            this.EffectBindTypeList.RemoveAt(index);
            this.EffectBindTargetList.RemoveAt(index);
            this.EffectPositionOffsetList.RemoveAt(index);
            this.EffectRotateOffsetList.RemoveAt(index);
            this.EffectPlayModeList.RemoveAt(index);
            this.EffectDurationList.RemoveAt(index);
            this.EffectInvertColorList.RemoveAt(index);
        }

        private void SyncEffect()
        {
            this.SyncList(this.EffectKeyList, this.EffectAssetBundleNameList);
            this.SyncList(this.EffectKeyList, this.EffectBindTypeList);
            this.SyncList(this.EffectKeyList, this.EffectBindTargetList);
            this.SyncList(this.EffectKeyList, this.EffectPositionOffsetList);
            this.SyncList(this.EffectKeyList, this.EffectRotateOffsetList);
            this.SyncList(this.EffectKeyList, this.EffectPlayModeList);
            this.SyncList(this.EffectKeyList, this.EffectDurationList);
            this.SyncList(this.EffectKeyList, this.EffectInvertColorList);
        }

        /// <summary>
        /// Fits syncList to originList's length. Missing tail entries become default(TValue): null
        /// for strings, false, 0f, Vector3.zero, or an enum's zero value (Alone, Add), and extra
        /// tail entries are removed. Example: 4 keys and 6 volumes drop volumes 4 and 5, while 4
        /// keys and 2 volumes gain two 0f values.
        /// </summary>
        private void SyncList<TKey,TValue>(List<TKey> originList,List<TValue> syncList)
        {
            if (originList.Count > syncList.Count)
            {
                for (var index = syncList.Count; index < originList.Count; index++)
                {
                    syncList.Add(default(TValue));
                }
            }
            else if(originList.Count<syncList.Count)
            {
                syncList.RemoveRange(originList.Count, syncList.Count - originList.Count);
            }
        }

        /// <summary>
        /// Public, so an editor can realign the lists before reading them by index; it changes only
        /// lengths, never existing values.
        /// </summary>
        public void SyncData()
        {
            this.SyncModel();
            this.SyncAudio();
            this.SyncEffect();
        }
    }
}
