/*
 * Holds global menu state: banner data with matching sprites, plus the producing, new gasha and
 * finished outwork flags. ValidateAll checks that banner data and sprites line up entry by entry.
 * ValidateBannerDataList checks the data alone, and CheckUpdate compares a new banner list with
 * the stored one.
 */
using System.Collections.Generic;
using UnityEngine;

public class HpGlobalMenuData {

   // バナー情報
   private List<HpBannerData> mbrBannerDataList;

   // バナー画像リスト
   private List<Sprite> mbrBannerSprites;

   // 制作中かどうか
   private bool mbrIsProducing;

   // 新ガシャがあるかどうか
   private bool mbrIsThereNewGasha;

   // 夢みるタイムが完了したかどうか
   private bool mbrIsFinishedOutwork;


   // バナー情報を取得する
   public List<HpBannerData> GetBannerDataList(){
      return mbrBannerDataList;
   }

   // バナー画像を取得する
   public List<Sprite> GetBannerSprites(){
      return mbrBannerSprites;
   }

   // 制作中かどうかを取得する
   public bool GetIsProducing(){
      return mbrIsProducing;
   }

   // 新ガシャがあるかどうかを取得する
   public bool GetIsThereNewGasha(){
      return mbrIsThereNewGasha;
   }

   public bool GetIsFinishedOutwork()
   {
      return mbrIsFinishedOutwork;
   }

   // バナー情報を更新する
   public void SetBannerDataList(List<HpBannerData> pBannerDataList){
      mbrBannerDataList = pBannerDataList;
   }

   // バナー画像を更新する
   public void SetBannerSprites(List<Sprite> pBannerSprites){
      mbrBannerSprites = pBannerSprites;
   }

   // 制作中かどうかを更新する
   public void SetIsProducing(bool bIsProducing){
      mbrIsProducing = bIsProducing;
   }

   // 新ガシャがあるかどうかを更新する
   public void SetIsThereNewGasha(bool bIsThereNewGasha){
      mbrIsThereNewGasha = bIsThereNewGasha;
   }

   public void SetIsFinishedOutwork(bool bIsFinish)
   {
      mbrIsFinishedOutwork = bIsFinish;
   }

   // 必要なデータが全て揃っているかを検査する
   public bool ValidateAll(){

      // バナー情報がない場合は不正とする
      if(mbrBannerDataList == null || mbrBannerSprites == null){
         return false;
      }

      // バナーのデータ数とバナー画像のリスト数が不一致の場合は不正とする
      if(mbrBannerDataList.Count != mbrBannerSprites.Count){
         return false;
      }

      // バナー情報の内容が空欄でないか検査する
      for(var i = 0; i < mbrBannerDataList.Count; i++){
         var bannerData = mbrBannerDataList[i];
         if(string.IsNullOrEmpty(bannerData.imageUrl) || string.IsNullOrEmpty(bannerData.linkTo)){
            return false;
         }
      }

      // バナー画像の内容が空欄でないか検査する
      for(var i = 0; i < mbrBannerSprites.Count; i++){
         if(mbrBannerSprites[i] == null){
            return false;
         }
      }

      // Two empty lists pass, since the counts match and neither loop runs.
      return true;
   }

   // データが全て揃っているかを検査する
   public bool ValidateBannerDataList(){

      // バナー情報がない場合は不正とする
      if(mbrBannerDataList == null){
         return false;
      }

      // バナー情報の内容が空欄でないか検査する
      for(var i = 0; i < mbrBannerDataList.Count; i++){
         HpBannerData bannerData = mbrBannerDataList[i];
         if(string.IsNullOrEmpty(bannerData.imageUrl) || string.IsNullOrEmpty(bannerData.linkTo)){
            return false;
         }
      }

      // An empty list passes, and sprites are not checked here.
      return true;
   }

   // バナー情報が更新されているか調べます。
   public bool CheckUpdate(List<HpBannerData> pNewBannerDataList){
      
      // 差異なし
      if(mbrBannerDataList == null && pNewBannerDataList == null){
         return false;
      }

      // 比較対象がnullのため、差異ありとして返す
      if(mbrBannerDataList == null || pNewBannerDataList == null){
         return true;
      }

      // 要素数を比較し差があれば、差異ありとして返す
      if(mbrBannerDataList.Count != pNewBannerDataList.Count){
         return true;
      }

      // 内容を比較し、差異があれば差異ありとして返す
      for(int i = 0; i < pNewBannerDataList.Count; i++){
         // Entries are compared by position, so the same banners in a different order count as an
         // update. Only imageUrl and linkTo are compared.
         HpBannerData newBannerData = pNewBannerDataList[i];
         HpBannerData nowBannerData = mbrBannerDataList[i];

         // リンク先とバナー画像URLが不一致のものがある場合は差異ありとして返す
         if( newBannerData.imageUrl != nowBannerData.imageUrl ||
             newBannerData.linkTo != nowBannerData.linkTo){
            return true;
         }
      }

      // Equal counts with every pair matching in both fields mean no update.
      return false;
   }
}
