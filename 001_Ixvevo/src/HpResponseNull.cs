using System;

// null情報。
[Serializable]
public class HpResponseNull
{
}
