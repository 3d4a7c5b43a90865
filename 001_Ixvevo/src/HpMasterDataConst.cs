// 定数マスタの別名: HpMasterDataConst names the same class as HpMasterConst.
global using HpMasterDataConst = HpMasterConst;
