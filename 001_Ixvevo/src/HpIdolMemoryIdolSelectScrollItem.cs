/*
 * One character card in the character scroll list. In Start it asks the parent screen for its
 * character by itemIndex. SetCharacterData then fills the name, standing image, element
 * background, release rate and new/complete badges from story-group data. When the item is
 * centered, it updates the parent's selection, rebuilds the selected character's episodes and
 * sizes its own nested story list from them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 親関数でユニットIDで絞り込んだキャラクターの中の選択してるキャラクターを中心に配置する。
/// スクロールが止まったキャラクターの情報を親関数のHpIdolMemoryIdolSelectへ知らせる
/// </summary>
public class HpIdolMemoryIdolSelectScrollItem
    : HpDramScrollViewItemBase
{
    public Image     characterImage;
    public Text      characterName;
    public Text      releaseRateText;
    public GameObject imageCompleteLogo;
    public GameObject imageNewLogo;
    public HpScrollList storyScrollList;

    // キャラクターの背景変更用
    // 属性ごとにスクロールリストのItemの
    // 背景を変更する
    public Image characterBackground;           // 背景変更するオブジェクト
    public Sprite backgroundIntelli;            // 知的の時
    public Sprite backgroundPhysical;           // 身体の時
    public Sprite backgroundMental;             // 精神の時
    /// <summary>
    /// Kept so ItemCentered can pass its keyId as the selected character ID. It stays null until
    /// SetCharacterData has run.
    /// </summary>
    private HpMasterCharacter mbrCharacterMaster;  // セットされたキャラクターマスタのデータ


    #region 起動時処理

    #region スタート関数内で使われる関数

    private void Start()
    {
        this.ErrorCheckPublicObject();

        // 作成時にこのオブジェクトに更新
        // 親関数を使う
        HpIdolMemoryIdolSelect.I.SetCharacterData(this.item.itemIndex, this);
        this.UpdateGUI();
    }
	#endregion

    #endregion

    #region 更新処理

    private void Update()
    {
        this.UpdateGUI();
    }

    #endregion

    #region 他から呼ばれる処理

    /// <summary>
    /// 自身のデータを外部から更新する時の関数
    /// </summary>
    /// <param name="characterMaster">表示するキャラクターのマスタデータ</param>
    public void SetCharacterData(HpMasterCharacter characterMaster)
    {
        this.mbrCharacterMaster = characterMaster;
        this.characterName.text  = characterMaster.name;
        // 作品に合わせた立ち絵の位置調整を行い、オフセットをかける
        characterMaster.GetSpriteStanding(sprite =>
        {
            this.characterImage.sprite = sprite;
            this.characterImage.SetNativeSize();

            // The image is reset to 155 units down and then shifted by the per-character offset.
            // Because the position is reset first, repeated calls don't add up offsets.
            this.characterImage.transform.localPosition = Vector2.down * 155;
            // The positions master is indexed by the character's keyId.
            var characterPosition = HpMasterManager.GetMasterData<HpMasterCharacterPositions>()[(int)characterMaster.keyId];
            this.characterImage.transform.localPosition += new Vector3(characterPosition.storyFileRight, characterPosition.storyFileTop);

        });


        /*
         * typeは属性。'typeではない'。
         * 属性ごとに背景を変更する
         */
        switch ((HpDef.eCHARATYPE)characterMaster.element)
        {
            case HpDef.eCHARATYPE.PHYSICAL: this.characterBackground.sprite = backgroundPhysical; break;
            case HpDef.eCHARATYPE.MENTAL  : this.characterBackground.sprite = backgroundMental; break;
            case HpDef.eCHARATYPE.INTELLI : this.characterBackground.sprite = backgroundIntelli; break;

            // Any other element value leaves the background sprite unchanged.
            default:
                break;
        }

        // 記録してる合算されてるストーリーIDを一つずつ展開する。
        var dramaIds = HpDef.FindDramaByCharacterId(characterMaster.masterCharacterId)
                            .Select(drama => (int)drama.Value.keyId)
                            .ToList();

        // 解放完了度の算出(キャラの読み込んでいるストーリーから
        // 今解放されているストーリーのIDが一致するかを一つずつ確認して、その上で
        // 一致数が全ストーリーに対してどれだけ近づいているかを算出)
        var releaseRate = HpScreenStoryGroup.I.GetReleaseRateFromDramaId(dramaIds);

        var hasNew      = HpScreenStoryGroup.I.HasNewDramaIds(dramaIds);

        // 表示処理

        // 解放率
        this.releaseRateText.text = string.Format("{0}", releaseRate);

        // Complete is shown only at a rate of 100 or more with no new dramas, so a new drama hides
        // it even at 100.
        this.imageCompleteLogo.SetActive(releaseRate >= 100 && !hasNew);
        this.imageNewLogo.SetActive(hasNew);
    }

    #endregion

    #region オーバーライドされさた処理(これ以上派生することはない)

    /// <summary>
    /// HpDramScrollViewItemBase 中央に配置された時に呼ばれる処理
    /// </summary>
    protected override void ItemCentered()
    {
        HpIdolMemoryIdolSelect.I.ItemSelected(this.item.itemIndex);

        // The ID must be set before the update call, which reads it from the static field. The
        // count below is read only after that update.
        HpIdolMemoryIdolSelect.SetCharacterId((int)this.mbrCharacterMaster.keyId);
        HpIdolMemoryIdolSelect.I.UpdateSelectedCharacterStoryData();

        HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_SCROLL_001, false, false);

        // センターになったら自身のアイテムの中に
        // キャラクターのストーリーを表示
        this.storyScrollList.itemNumPerGroup = HpIdolMemoryIdolSelect.I.GetSelectedCharacterStoryCount();
        // Create rebuilds the nested list, and each story item then pulls its episode through
        // SetCharacterDrama.
        this.storyScrollList.Create();
    }
    #endregion

    #region インスタンス生成された時にエラーチェックをしたい変数が宣言されているか判定

    /// <summary>
    /// 必要なオブジェクトがセットされているかどうかのエラーチェックを行う関数
    /// </summary>
    private void ErrorCheckPublicObject()
    {
    }
    #endregion
}
