using UnityEngine;
using System;


/// <summary>
/// Desperado風の乱数生成機
/// rand.cの移植です。
/// 
/// 作り方：
/// 1. 乱数の種を決め、そのseedを環境乱数に保存しておく。
/// 2. 弾発射時、seedから乱数発生器を作る。
/// 3. 内部で生成された乱数を使用して軌道を生成。
/// 4. 次の乱数を生成、seedを環境乱数に保存。
/// 
/// </summary>
public class MyRandom
{
  const int LCRAND_BITS=15;
  const uint LCRAND_MAX=((1<<LCRAND_BITS)-1);
  uint m_seed = 1;        //初期値
    uint m_rand = 1;

  public MyRandom(){
  }

  public MyRandom(int seed){
    // The same seed always gives the same sequence, so patterns replay identically.
    m_seed = m_rand = (uint)seed;
  }

  public int seed{
    get{return (int)m_seed;}
    set{
		  m_seed = m_rand = (uint)value;
	  }
  }

  /// @brief [0, LCRAND_MAX] の範囲の値を発生
  ///
  /// @pram なし
  ///
  /// @pram 生成された乱数
  /// 
  public int GetInt(){
	  // 32-bit linear congruential step that wraps on overflow; the top 15 bits are returned,
	  // giving 0 to 32767.
	  m_rand = m_rand*48828125+1;
	  return (int)(m_rand >> (32-LCRAND_BITS));
  }

  /// @brief ユーザー定義の範囲の値を発生
  ///
  /// @param [in] limit 最大値を指定
  ///
  /// @return 生成された Linear Congruential Random
  ///
  public int GetInt(int limit){
	  // Scales to 0 to limit-1 using long math; for example a draw of 16384 with limit 10 gives 5.
	  return (int)((GetInt()*(long)limit)/(LCRAND_MAX+1L));
  }

  /// <summary>
  /// minからmaxまでの整数を返す。
  /// </summary>
  /// <returns>minからmaxのまで値を一つ返す。</returns>
  /// <param name="min">最小値</param>
  /// <param name="max">最大値</param>
  public int GetInt(int min,int max){
	  // Returns min to max inclusive by modulo, so ranges not dividing 32768 are slightly uneven;
	  // for example min 2, max 5 gives draw % 4 + 2.
	  return GetInt()%(1 + (max)+(min)*-1)+ (min);
  }
  /// <summary>
  /// 0.00~1.00を返す。
  /// </summary>
  /// <returns>The float.</returns>
  public float GetFloat(){
	  // Dividing by 32768 gives a value in [0, 1), never exactly 1.
	  return GetInt() / (LCRAND_MAX+1.0f);
  }

  /// <summary>
  /// minからmaxまでの値を一つ返す。
  /// </summary>
  /// <returns>The float.</returns>
  /// <param name="min">最小.</param>
  /// <param name="max">最大.</param>
  public float GetFloat(double min,double max){
	  // Maps [0, 1) linearly onto [min, max).
	  return GetFloat()*(float)(max + min*-1) + (float)min;
  }
}
