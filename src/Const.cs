/*
 * Holds letter and row gap ratios, the hint cost and the subworld count.
 */
using UnityEngine;

public class Const{
    public const float CELL_GAP_COEF = 0.08f;                         //字母间的间距
    public const float COL_GAP_COEF = 0.4f;   //行间距（相对字母边长）
    public const int HINT_COST = 60;        //一次语音播放，帮助提示消耗的钻石数
    public const int NUM_SUBWORLD = 5;                  //子世界个数
}
