/*
 * Builds the rotating list of my-page cut-in entries for the cards on the desk. Each entry is
 * either a talk between several desk cards or a single speak line, and both are picked by weighted
 * random draws from master data. CreateCutinDataList first picks a starting card different from
 * the last one shown, kept in a static field shared by every instance. It then walks the desk
 * cards from that start; once one entry lands a talk, an instance flag turns every later entry
 * into a single speak. Speak lines must pass conditions decoded from their JSON, and the login
 * helpers at the end keep two of those inputs in local storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HpScreenMyPageCutinSelectManager
{
    private const int c_MAX_CUTIN_NUM = 2;

    /// <summary>
    /// Local storage namespace shared by the last-login time, the left-day end time and the login
    /// count, so every Save call below writes all three together.
    /// </summary>
    private const string c_LOCALDATA_NAME_SPACE = "MYPAGE_WORDS_CONDITION";
    private const string c_LAST_LOGIN_AT_KEY = "LAST_LOGIN_AT";
    private const string c_LEFT_DAY_WORD_END_AT_KEY = "LEFT_DAY_WORD_END_AT";
    private const string c_LOGIN_COUNT_KEY = "LOGIN_COUNT";
    /// <summary>
    /// Login counts roll over at 05:00 local time rather than at midnight; see TryResetLoginCount.
    /// </summary>
    private const int c_LOGIN_COUNT_RESET_HOURS = 5;

    public enum eWORD_TYPE
    {
        WORD_TALK, //台詞
        WORD_SINGLE, //一言
    }

    public enum eTALK_TYPE
    {
        CHARACTER, //キャラをターゲットとする台詞
        CARD, //カードをターゲットとする台詞
    }

    private List<HpUserCard> mbrMyDeskCards = null;
    /// <summary>
    /// Set by CalcTalk when a talk is drawn and never cleared, so at most one talk entry is
    /// produced per instance, including across repeated CreateCutinDataList calls.
    /// </summary>
    private bool mbrIsDecidedTalk = false;

    /// <summary>
    /// Static, so it survives between manager instances and lets the next screen avoid opening on
    /// the same card; -1 means no previous index.
    /// </summary>
    public static int s_PREV_FIRST_VIEW_CARD_INDEX = -1;//直前に表示されていたインデックス

    public static void ClearPrevFirstViewIndex()
    {
        // Resetting to -1 lets the next SelectFirstViewIndex choose among all indices.
        s_PREV_FIRST_VIEW_CARD_INDEX = -1;
    }

    public HpScreenMyPageCutinSelectManager(List<HpUserCard> pMyDeskCards)
    {
        // Keeps the caller's list reference, so later changes to that list are seen by every
        // method here.
        mbrMyDeskCards = pMyDeskCards;
    }

    //カットイン切り替え要素のリストを生成
    public List<HpScreenMyPageCutinGroup> CreateCutinDataList()
    {
        // Must run before the loop, since the loop reads the static index it writes as the
        // rotation start.
        SelectFirstViewIndex();

        var result = new List<HpScreenMyPageCutinGroup>();

        for (int i = 0; i < mbrMyDeskCards.Count; i++)
        {
            HpScreenMyPageCutinGroup cutinData = null;
            // Rotates the deck so the chosen card comes first, for example 3 cards with start 2
            // visits indices 2, 0, 1.
            var offset = (i + s_PREV_FIRST_VIEW_CARD_INDEX) % mbrMyDeskCards.Count;

            // Only entries before the first successful talk may try for a talk; once CalcTalk sets
            // the flag the rest go straight to single speaks.
            if (mbrIsDecidedTalk == false)
            {
                cutinData = CreateCutin(mbrMyDeskCards[offset]);
            }
            else
            {
                cutinData = CreateSingleTalk(mbrMyDeskCards[offset]);
            }

            result.Add(cutinData);
        }

        return result;
    }

    /// <summary>
    /// センター固定の一言データを作成する
    /// </summary>
    public List<HpScreenMyPageCutinGroup> CreateCutinDataListFixedCenter()
    {
        // Marks index 2 as the previous first view, so the next CreateCutinDataList will not open
        // on that index; entries here are in plain deck order with no rotation and no talk draw.
        s_PREV_FIRST_VIEW_CARD_INDEX = 2;
        var result = new List<HpScreenMyPageCutinGroup>();

        for (int i = 0; i < mbrMyDeskCards.Count; i++)
        {
            var cutinData = CreateSingleTalk(mbrMyDeskCards[i]);
            result.Add(cutinData);
        }

        return result;
    }

    //最初の表示を決定する
    private void SelectFirstViewIndex()
    {
        var indexList = new List<int>();

        for (int i = 0; i < mbrMyDeskCards.Count; i++)
        {
            indexList.Add(i);
        }

        // With a single card there is nothing else to choose, so the previous index is kept as a
        // candidate.
        if (indexList.Count > 1 && s_PREV_FIRST_VIEW_CARD_INDEX != -1)
        {
            // Remove matches by value, so a previous index outside the current deck (for example 2
            // with two cards) removes nothing.
            indexList.Remove(s_PREV_FIRST_VIEW_CARD_INDEX);
        }

        indexList = ShuffleIndexList(indexList);
        // Stores the pick in the static field that CreateCutinDataList uses as its rotation
        // offset.
        s_PREV_FIRST_VIEW_CARD_INDEX = indexList[0];
    }

    //カットイン表示数を取得する
    private int CalcAloneWordCutinNum()
    {
        // Draws 0 to 99 and walks the cumulative solo, duet and trio weights; for example weights
        // 60, 30, 10 and a draw of 75 pass 60, stop at 90 and give one extra voice.
        int rand = UnityEngine.Random.Range((int)0, (int)100);//0～99

        int soloWeight = HpMasterManager.GetMasterDataConst()["solo_weight"].GetValueToInt();
        int duetWeight = HpMasterManager.GetMasterDataConst()["duet_weight"].GetValueToInt();
        int trioWeight = HpMasterManager.GetMasterDataConst()["trio_weight"].GetValueToInt();

        int[] percent = {
            soloWeight,//alone
            duetWeight,//2
            trioWeight,//3
        };

        int[] voiceCount = { 0, 1, 2 };

        int count = 0;
        for (int i = 0; i < percent.Length; i++)
        {
            count += percent[i];
            if (rand < count)
            {
                // Clamps to the number of other desk cards, so two cards can yield at most one
                // extra voice, which keeps CalcRandomSingleCutin from drawing more cards than
                // exist.
                return Mathf.Min(voiceCount[i], mbrMyDeskCards.Count - 1);
            }
        }

        // Reached when the weights sum to less than the draw, for example weights totalling 80 and
        // a draw of 85.
        return 0;
    }

    //受け取ったインデックスリストをシャッフルする
    //引数：受け取るintリスト
    //returnValue：シャッフルしたintリスト
    private List<int> ShuffleIndexList(List<int> pIndexList)
    {
        // Swaps each position with a random position anywhere in the list, in place; the same list
        // instance is returned.
        for (int i = 0; i < pIndexList.Count; i++)
        {
            int rand = UnityEngine.Random.Range((int)0, pIndexList.Count);
            int temp = pIndexList[i];
            pIndexList[i] = pIndexList[rand];
            pIndexList[rand] = temp;
        }
        return pIndexList;
    }

    //単体のスピークデータを抽選する
    private KeyValuePair<int, HpMasterSpeaks> CalcSingleSpeak(HpUserCard pUserCard, List<int> FilterSpeakIds)
    {
        // Collects the my-desk words aimed at this card, either at its character or at the exact
        // card id; a speak qualifies only if its word is one of these.
        var masterWordList = HpMasterManager.GetMasterData<HpMasterWords>().Where(pData => pData.Value.EqualsScene(HpMasterWords.eSCENE.MY_DESK)).
                                                                            Where(
                                                                                    pData => pData.Value.EqualsTargetType(HpMasterWords.eTARGET_TYPE.CHARACTER) && pData.Value.targetId == pUserCard.GetMasterCard().characterId ||
                                                                                            pData.Value.EqualsTargetType(HpMasterWords.eTARGET_TYPE.CARD) && pData.Value.targetId == pUserCard.cardId
                                                                                ).
                                                                            Select(pData => pData.Value).
                                                                            ToList();

        var masterCard = HpMasterManager.GetMasterDataCard()[pUserCard.cardId];

        var masterSpeaksList = HpMasterManager.GetMasterDataSpeaks();

        // フィルタリング
        List<KeyValuePair<int, HpMasterSpeaks>> List_Speaks = masterSpeaksList
                                                                    .Where(x => this.FindSpeaksAssociated(x, masterWordList))
                                                                    .Where(x => HpAPIManager.GetServerTime() >= x.Value.startAt && HpAPIManager.GetServerTime() < x.Value.endAt)
                                                                    .Where(x => this.FindLevelRangeWord(x.Value, masterCard))
                                                                    .Where(x => this.FindTimeRangeWord(x.Value))
                                                                    .Where(x => this.FindDateRangeWord(x.Value))
                                                                    .Where(x => this.FindLeftDayWord(x.Value))
                                                                    .Where(x => this.FindDayLoginCount(x.Value))
                                                                    .ToList();

        //同時に表示したくないIDのスピークを削除する
        for (int i = 0; i < FilterSpeakIds.Count; i++)
        {
            // Drops speak ids already used elsewhere in the same group, so one group never repeats
            // a speak line.
            List_Speaks = List_Speaks.Where(pSpeak => pSpeak.Key != FilterSpeakIds[i]).ToList();
        }

        //各スピークの合計を割り出す
        int weightTotal = 0;
        foreach (var itemSpeaks in List_Speaks)
        {
            weightTotal += itemSpeaks.Value.weight;
        }

        // Weighted draw: weights are turned into percentages and summed; for example weights 3 and
        // 1 give 75 and 100, so a draw of 80 picks the second speak.
        int rand = UnityEngine.Random.Range((int)0, (int)100);//0～99
        float count = 0;
        foreach (var itemSpeaks in List_Speaks)
        {
            count += ((float)itemSpeaks.Value.weight / weightTotal) * 100.0f;
            if (rand < count)
            {
                return itemSpeaks;
            }
        }
        // Float rounding can leave the last cumulative value just under 100, so a high draw falls
        // through to the last speak.
        return List_Speaks[List_Speaks.Count - 1];
    }

    private bool FindSpeaksAssociated(KeyValuePair<int, HpMasterSpeaks> pMasterSpeaks, List<HpMasterWords> pMasterWords)
    {
        for (int i = 0; i < pMasterWords.Count; i++)
        {
            if (pMasterWords[i].keyId == pMasterSpeaks.Value.wordId)
            {
                return true;
            }
        }
        return false;
    }

    //抽選した人数のカットイン要素を作成する(該当なしは0)
    private List<HpUserCard> CalcRandomSingleCutin(int sCutinNum, HpUserCard pMainCutinCard)
    {
        var rand_UserCard = mbrMyDeskCards.Where(pCard => pCard.id != pMainCutinCard.id).ToList();

        var result = new List<HpUserCard>();
        for (int i = 0; i < sCutinNum; i++)
        {
            //抽出
            var index = UnityEngine.Random.Range((int)0, (int)rand_UserCard.Count);
            var itemUserCard = rand_UserCard[index];
            result.Add(itemUserCard);
            rand_UserCard.Remove(itemUserCard);
        }
        return result;
    }



    //引数は副テキスト人数を受け取る
    //0を加える
    private List<int> GetSingleVoiceOrder(int sSubCutNum)
    {
        var list = new List<int>();
        list.Add(0);
        for (int i = 1; i <= sSubCutNum; i++)
        {
            list.Add(i);
        }
        return list;
    }

    //カットイン一要素を作成する
    //抽選は全て主カード総当たり
    private HpScreenMyPageCutinGroup CreateCutin(HpUserCard pMainCutinCard)
    {
        // First draw decides talk or single; a talk that finds no data still falls back to a
        // single speak below.
        var eWordType = CalcWordType();

        if (eWordType == eWORD_TYPE.WORD_TALK)
        {
            var eTalkType = this.CalcTalkType();

            HpScreenMyPageCutinGroup group = null;

            // A card-targeted draw tries card talks first and falls back to character talks, while
            // a character draw tries only character talks.
            if (eTalkType == eTALK_TYPE.CARD)
            {
                group = this.CalcTalk(pMainCutinCard, eTalkType);
                if (group != null)
                {
                    return group;
                }
            }

            group = this.CalcTalk(pMainCutinCard, HpScreenMyPageCutinSelectManager.eTALK_TYPE.CHARACTER);
            if (group != null)
            {
                return group;
            }
        }

        //台詞が作成できなかったとき、または、台詞を使用しない時は一言
        return CreateSingleTalk(pMainCutinCard);
    }

    //100分率でWordTypeを抽選する
    private eWORD_TYPE CalcWordType()
    {
        int rand = UnityEngine.Random.Range(0, 100);

        // Weights for a talk versus a single speak out of 100; for example 30 and 70 with a draw
        // of 45 give a single speak.
        int 台詞 = HpMasterManager.GetMasterDataConst()["talks_weight"].GetValueToInt();
        int 一言 = HpMasterManager.GetMasterDataConst()["speaks_weight"].GetValueToInt();

        int[] percent = { 
            台詞,
            一言,
        };

        eWORD_TYPE[] eWordType = { 
            eWORD_TYPE.WORD_TALK, 
            eWORD_TYPE.WORD_SINGLE 
        };

        int count = 0;
        for (int i = 0; i < percent.Length; i++)
        {
            count += percent[i];
            if (rand < count)
            {
                return eWordType[i];
            }
        }

        // Used when the weights total less than the draw, so any gap in the weights favours a
        // talk.
        return eWORD_TYPE.WORD_TALK;
    }

    //100分率でTalkTypeを抽選する
    private eTALK_TYPE CalcTalkType()
    {
        int rand = UnityEngine.Random.Range(0, 100);

        int characters = HpMasterManager.GetMasterDataConst()["talks_characters_weight"].GetValueToInt();
        int cards = HpMasterManager.GetMasterDataConst()["talks_cards_weight"].GetValueToInt();

        // Characters come first in the cumulative order; for example weights 80 and 20 mean draws
        // 0 to 79 give CHARACTER and 80 to 99 give CARD.
        int[] percent = { 
            characters,
            cards,
        };

        eTALK_TYPE[] eTalkType = { 
            eTALK_TYPE.CHARACTER, 
            eTALK_TYPE.CARD 
        };

        int count = 0;
        for (int i = 0; i < percent.Length; i++)
        {
            count += percent[i];
            if (rand < count)
            {
                return eTalkType[i];
            }
        }

        // Any gap in the weights falls back to CHARACTER.
        return eTALK_TYPE.CHARACTER;
    }

    //台詞データを計算する
    private HpScreenMyPageCutinGroup CalcTalk(HpUserCard pMainCutCard, eTALK_TYPE eTalkType)
    {
        List<HpMasterWords> masterWordList = null;

        // The word list holds only words aimed at the main card in the requested way, so any talk
        // chosen contains at least one word for the main card.
        if (eTalkType == eTALK_TYPE.CHARACTER)
        {
            masterWordList = HpMasterManager.GetMasterData<HpMasterWords>().Where(pData => pData.Value.EqualsScene(HpMasterWords.eSCENE.MY_DESK)).
                                                                            Where(pData => pData.Value.EqualsTargetType(HpMasterWords.eTARGET_TYPE.CHARACTER) && pData.Value.targetId == pMainCutCard.GetMasterCard().characterId).
                                                                            Select(pData => pData.Value).
                                                                            ToList();
        }
        else
        {
            masterWordList = HpMasterManager.GetMasterData<HpMasterWords>().Where(pData => pData.Value.EqualsScene(HpMasterWords.eSCENE.MY_DESK)).
                                                                            Where(pData => pData.Value.EqualsTargetType(HpMasterWords.eTARGET_TYPE.CARD) && pData.Value.targetId == pMainCutCard.cardId).
                                                                            Select(pData => pData.Value).
                                                                            ToList();
        }

        // A talk qualifies if it is inside its server time window, uses one of those words, and
        // every one of its three words (absent words allowed) targets a card on the desk.
        var masterTalkList =
            HpMasterManager.GetMasterDataTalks().
            Where(x => HpAPIManager.GetServerTime() >= x.Value.startAt && HpAPIManager.GetServerTime() < x.Value.endAt).
            Where(pData => this.FindTalksAssicuated(pData, masterWordList)).
            Where(pData => this.FindMyDeskWord(pData.Value.GetMasterWord1())).
            Where(pData => this.FindMyDeskWord(pData.Value.GetMasterWord2())).
            Where(pData => this.FindMyDeskWord(pData.Value.GetMasterWord3())).
            Select(pData => pData.Value).
            ToList();

        if (masterTalkList.Count != 0)
        {
            var itemMasterTalk = (HpMasterTalks)null;

            //割合を計算して抽選する
            int weightTotal = 0;

            for (int i = 0; i < masterTalkList.Count; i++)
            {
                weightTotal += masterTalkList[i].weight;
            }

            // Same percentage draw as in CalcSingleSpeak; for example weights 2 and 2 give 50 and
            // 100, so draws 0 to 49 pick the first talk.
            int rand = UnityEngine.Random.Range((int)0, (int)100);//0～99

            float weightCount = 0;

            for (int i = 0; i < masterTalkList.Count; i++)
            {
                float weightRate = ((float)masterTalkList[i].weight / weightTotal) * 100.0f;
                weightCount += weightRate;
                if (rand < weightCount)
                {
                    itemMasterTalk = masterTalkList[i];
                    break;
                }
            }

            // Covers a draw past a cumulative total that float rounding left just under 100.
            if (itemMasterTalk == null)
            {
                itemMasterTalk = masterTalkList.LastOrDefault();
            }

            // Setting the flag here turns every later entry of CreateCutinDataList into a single
            // speak.
            mbrIsDecidedTalk = true;

            return GetTalkCutinGroup(pMainCutCard, itemMasterTalk);
        }

        return null;
    }

    private bool FindTalksAssicuated(KeyValuePair<int, HpMasterTalks> pMasterTalk, List<HpMasterWords> pMasterWords)
    {
        for (int i = 0; i < pMasterWords.Count; i++)
        {
            // True if any of the talk's three word slots matches any of the given words.
            if (pMasterWords[i].keyId == pMasterTalk.Value.word1Id || pMasterWords[i].keyId == pMasterTalk.Value.word2Id || pMasterWords[i].keyId == pMasterTalk.Value.word3Id)
            {
                return true;
            }
        }
        return false;
    }

    private bool FindMyDeskWord(HpMasterWords pMasterWord)
    {
        // A missing word slot counts as satisfied, so talks with fewer than three words are not
        // rejected.
        if (pMasterWord == null) return true;

        // True when some desk card fits the word, either by exact card id or by character id.
        foreach (var userCard in mbrMyDeskCards)
        {
            if (pMasterWord.EqualsTargetType(HpMasterWords.eTARGET_TYPE.CARD) && pMasterWord.targetId == userCard.cardId)
            {
                return true;
            }

            if (pMasterWord.EqualsTargetType(HpMasterWords.eTARGET_TYPE.CHARACTER) && pMasterWord.targetId == userCard.GetMasterCard().characterId)
            {
                return true;
            }
        }
        return false;
    }



    //カットインの要素を設定する(1つ分)
    private HpScreenMyPageCutinGroup GetTalkCutinGroup(HpUserCard sMainUserCard, HpMasterTalks pMasterTalk)
    {
        var group = new HpScreenMyPageCutinGroup();
        group.wordType = eWORD_TYPE.WORD_TALK;

        var characterWordList = pMasterTalk.GetCharacterWordList();

        // Each word becomes one cut with its position as talk order; the word aimed at the main
        // card becomes the main cut, the rest become sub cuts.
        for (int i = 0; i < characterWordList.Count; i++)
        {
            var data = new HpScreenMyPageCutinData();
            data.cardData = FindCard(characterWordList[i], sMainUserCard);
            data.characterWord = characterWordList[i];
            data.talkOrder = i;

            if (data.characterWord.EqualsTargetType(HpMasterWords.eTARGET_TYPE.CHARACTER) && data.characterWord.targetId == sMainUserCard.GetMasterCard().characterId ||
                data.characterWord.EqualsTargetType(HpMasterWords.eTARGET_TYPE.CARD) && data.characterWord.targetId == sMainUserCard.cardId)
            {
                // If several words match the main card, the last one assigned here becomes the
                // main cut.
                group.mainCutData = data;
            }
            else
            {
                group.subCutData.Add(data);
            }
        }

        // The layout is looked up by the main cut card's current costume id.
        group.talkLayout = HpMasterManager.GetMasterDataCardTalkLayouts()[group.mainCutData.cardData.currentCostume.cardCostumeId];

        return group;
    }

    //指定したMasterWordの条件に一致するCardをリストから探し、返す
    private HpUserCard FindCard(HpMasterWords pMasterWord, HpUserCard pMainUserCard)
    {
        // A card word returns the first desk card with that id; with no match it falls through,
        // and because the word is not a character word the method returns null.
        if (pMasterWord.EqualsTargetType(HpMasterWords.eTARGET_TYPE.CARD))
        {
            for (int i = 0; i < mbrMyDeskCards.Count; i++)
            {
                if (mbrMyDeskCards[i].cardId == pMasterWord.targetId)
                {
                    return mbrMyDeskCards[i];
                }
            }
        }

        if (pMasterWord.EqualsTargetType(HpMasterWords.eTARGET_TYPE.CHARACTER))
        {
            // The main card is preferred for its own character, so the speaker stays the card on
            // screen.
            if (pMainUserCard.GetMasterCard().characterId == pMasterWord.targetId)
            {
                return pMainUserCard;
            }
            else
            {
                // Another desk card of that character is chosen at random; FindMyDeskWord in
                // CalcTalk ensures at least one exists for talks drawn there.
                var rand_UserCard = mbrMyDeskCards.Where(pUserCard => pUserCard.GetMasterCard().characterId == pMasterWord.targetId).ToList();
                var index = UnityEngine.Random.Range((int)0, (int)rand_UserCard.Count);
                return rand_UserCard[index];
            }
        }

        return null;
    }

    /// <summary>
    /// Maps each talk character id to a desk card the same way FindCard does: the main card for its
    /// own character, otherwise a random desk card of that character.
    /// </summary>
    public List<HpUserCard> GetTalkUserCard(List<int> pTalkCharacterIdList, HpUserCard pMainUserCard)
    {
        var talkUserCardList = new List<HpUserCard>();

        for (int i = 0; i < pTalkCharacterIdList.Count; i++)
        {
            if (pTalkCharacterIdList[i] == pMainUserCard.GetMasterCard().characterId)
            {
                talkUserCardList.Add(pMainUserCard);
            }
            else
            {
                var rand_UserCard = mbrMyDeskCards.Where(pUserCard => pUserCard.GetMasterCard().characterId == pTalkCharacterIdList[i]).ToList();
                var index = UnityEngine.Random.Range((int)0, (int)rand_UserCard.Count);
                talkUserCardList.Add(rand_UserCard[index]);
            }
        }

        return talkUserCardList;
    }



    //カットインの要素を設定する(1つ分)
    private HpScreenMyPageCutinGroup CreateSingleTalk(HpUserCard pMainCutCard)
    {
        var group = new HpScreenMyPageCutinGroup();
        group.wordType = eWORD_TYPE.WORD_SINGLE;

        // Collects the speak ids used in this group and passes them to each CalcSingleSpeak call
        // so that sub cuts cannot repeat the main line.
        var filterSpeakList = new List<int>();

        var mainData = new HpScreenMyPageCutinData();
        mainData.cardData = pMainCutCard;
        var speakData = CalcSingleSpeak(pMainCutCard, filterSpeakList);
        filterSpeakList.Add(speakData.Key);
        mainData.characterWord = speakData.Value.GetMasterWord();

        mainData.talkOrder = (int)0;
        group.mainCutData = mainData;

        // With this count at 0, CalcRandomSingleCutin returns an empty list and the loop below
        // adds no sub cuts, so the group holds only the main speak.
        int voiceAloneNum = 0;

        var voiceCards = CalcRandomSingleCutin((int)voiceAloneNum, pMainCutCard);

        for (int i = 0; i < voiceCards.Count; i++)
        {
            var itemCard = voiceCards[i];

            var subData = new HpScreenMyPageCutinData();
            subData.cardData = itemCard;
            var speakSubData = CalcSingleSpeak(itemCard, filterSpeakList);
            filterSpeakList.Add(speakSubData.Key);
            subData.characterWord = speakSubData.Value.GetMasterWord();

            // Sub cuts are ordered from 1 after the main cut at 0.
            subData.talkOrder = (int)(i + 1);
            group.subCutData.Add(subData);
        }

        group.talkLayout = HpMasterManager.GetMasterDataCardTalkLayouts()[pMainCutCard.currentCostume.cardCostumeId];

        return group;
    }

    /// <summary>
    /// 親密度レンジ確認
    /// </summary>
    public bool FindLevelRangeWord(HpMasterSpeaks pSpeaks, HpMasterCard pMasterCard)
    {
        var tCondition = new HpScreenMyPageSpeakCondition();
        // Each condition check decodes the speak's JSON into a fresh condition object; a missing
        // section passes the check.
        HpJson.Decode(pSpeaks.condition, tCondition);

        if (tCondition.levelRange.IsNull()) return true;

        var tUserCharacter = HpUserData.GetUserCharacter(pMasterCard.characterId);
        // Trust level must lie in [start, end); for example start 3 and end 6 pass levels 3, 4 and
        // 5.
        return tUserCharacter.GetTrustLevel() >= tCondition.levelRange.start && tUserCharacter.GetTrustLevel() < tCondition.levelRange.end;
    }

    /// <summary>
    /// 時間レンジ確認
    /// </summary>
    public bool FindTimeRangeWord(HpMasterSpeaks pSpeak)
    {
        var tCondition = new HpScreenMyPageSpeakCondition();
        HpJson.Decode(pSpeak.condition, tCondition);

        if (tCondition.timeRange.IsNull()) return true;

        var currentDateTime = HpDef.ConvertUnixTimeToLocalTime(HpAPIManager.GetServerTime());
        // The local hour of server time must lie in [start, end), so 6 and 12 cover 06:00 to
        // 11:59; start must be below end for any hour to match.
        return currentDateTime.Hour >= tCondition.timeRange.hour.start && currentDateTime.Hour < tCondition.timeRange.hour.end;
    }

    /// <summary>
    /// 日付レンジ確認
    /// </summary>
    public bool FindDateRangeWord(HpMasterSpeaks pSpeak)
    {
        var tCondition = new HpScreenMyPageSpeakCondition();
        HpJson.Decode(pSpeak.condition, tCondition);

        if (tCondition.dateRange.IsNull()) return true;

        var currentDateTime = HpDef.ConvertUnixTimeToLocalTime(HpAPIManager.GetServerTime());
        // Compares the day of the month in [start, end), so 1 and 8 match the 1st through the 7th
        // of any month.
        return currentDateTime.Day >= tCondition.dateRange.day.start && currentDateTime.Day < tCondition.dateRange.day.end;
    }

    /// <summary>
    /// 久しぶり台詞の表示条件判定
    /// </summary>
    /// <param name="pSpeak"></param>
    private bool FindLeftDayWord(HpMasterSpeaks pSpeak)
    {
        var condition = new HpScreenMyPageSpeakCondition();
        HpJson.Decode(pSpeak.condition, condition);

        if (condition.leftDay.IsNull()) return true;
        
        // 一日中1度でも表示条件を満たしていたら特別に表示する処理
        var endAt = HpLocalDataManager.Get<long>(c_LEFT_DAY_WORD_END_AT_KEY, -1, c_LOCALDATA_NAME_SPACE);
        // An end time still in the future means a left-day condition already passed within the
        // last day, so the speak stays eligible until then.
        if (endAt > HpDef.GetCurrentClientTime() && endAt >= 0)
        {
            return true;
        }

        var nowDateTime = HpDef.CurrentClientDateTime();
        var lastLoginAt = HpLocalDataManager.Get<long>(c_LAST_LOGIN_AT_KEY, -1, c_LOCALDATA_NAME_SPACE);
        // With no stored last login, no gap can be measured and the speak is rejected.
        if (lastLoginAt < 0)
        {
            return false;
        }

        var lastDateTimeSpan = nowDateTime - HpDef.ConvertUnixTimeToUTC(lastLoginAt);
        // Whole days are truncated; for example a last login 3.7 days ago gives 3, which meets a
        // condition of 3. Calling SaveLastLoginAt before this check makes the gap close to zero,
        // so only the stored window can pass.
        if ((long)lastDateTimeSpan.TotalDays >= condition.leftDay.day)
        {
            // Opens a one-day window from now, counted in seconds, and saves it so the speak keeps
            // passing later in the same session and after restarts.
            var tEndAt = HpDef.GetCurrentClientTime() + TimeSpan.FromDays(1).TotalSeconds;
            HpLocalDataManager.Set(c_LEFT_DAY_WORD_END_AT_KEY, (long)tEndAt, c_LOCALDATA_NAME_SPACE);
            HpLocalDataManager.Save(c_LOCALDATA_NAME_SPACE);
            return true;
        }

        return false;
    }

    /// <summary>
    /// ログイン回数
    /// </summary>
    /// <param name="pSpeak"></param>
    private bool FindDayLoginCount(HpMasterSpeaks pSpeak)
    {
        var condition = new HpScreenMyPageSpeakCondition();
        HpJson.Decode(pSpeak.condition, condition);

        if (condition.loginCount.IsNull()) return true;

        var loginCount = HpLocalDataManager.Get(c_LOGIN_COUNT_KEY, 0, c_LOCALDATA_NAME_SPACE);
        // Passes when the stored count for the current day is at least the condition's count; a
        // missing count reads as 0.
        return loginCount >= condition.loginCount.count;
    }

    /// <summary>
    /// Increments and saves the count read by FindDayLoginCount.
    /// </summary>
    public void AddLoginCount()
    {
        var count = HpLocalDataManager.Get(c_LOGIN_COUNT_KEY, 0, c_LOCALDATA_NAME_SPACE);
        HpLocalDataManager.Set(c_LOGIN_COUNT_KEY, count + 1, c_LOCALDATA_NAME_SPACE);
        HpLocalDataManager.Save(c_LOCALDATA_NAME_SPACE);
    }

    public bool TryResetLoginCount(long lCurrent)
    {
        var lastLoginAt = HpLocalDataManager.Get<long>(c_LAST_LOGIN_AT_KEY, -1, c_LOCALDATA_NAME_SPACE);

        // Both times are shifted back 5 hours so the day changes at 05:00 local; for example 23:00
        // on the 10th and 04:30 on the 11th become the 10th and the 10th, so no reset, while 05:30
        // on the 11th becomes the 11th and resets.
        var lastDateTime = HpDef.ConvertUnixTimeToLocalTime(lastLoginAt) - TimeSpan.FromHours(c_LOGIN_COUNT_RESET_HOURS);
        var currentDateTime = HpDef.ConvertUnixTimeToLocalTime(lCurrent) - TimeSpan.FromHours(c_LOGIN_COUNT_RESET_HOURS);

        // The year and month are compared too, so the same day number in another month still
        // counts as a new day.
        if (lastDateTime.Day != currentDateTime.Day ||
            lastDateTime.Month != currentDateTime.Month ||
            lastDateTime.Year != currentDateTime.Year)
        {
            HpLocalDataManager.Set(c_LOGIN_COUNT_KEY, 0, c_LOCALDATA_NAME_SPACE);
            HpLocalDataManager.Save(c_LOCALDATA_NAME_SPACE);
            // Returns true only when the count was cleared; the last-login time is left unchanged
            // here.
            return true;
        }

        return false;
    }

    public void SaveLastLoginAt()
    {
        // Stores client time, the same clock FindLeftDayWord measures against, and saves
        // immediately.
        HpLocalDataManager.Set(c_LAST_LOGIN_AT_KEY, HpDef.GetCurrentClientTime(), c_LOCALDATA_NAME_SPACE);
        HpLocalDataManager.Save(c_LOCALDATA_NAME_SPACE);
    }
}
