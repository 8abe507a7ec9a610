/*
 * Serializable holder for a date and time kept as six separate integer fields, convertible to and
 * from DateTime.
 */
using UnityEngine;
using System;

[Serializable]
public class MyDate {
	private int m_year;
	private int m_month;
	private int m_day;
	private int m_hour;
	private int m_minute;
	private int m_second;

	public MyDate(){}
	public MyDate(int y,int m,int d,int h,int min ,int sec){
		m_year = y;
		m_month = m;
		m_day = d;
		m_hour = h;
		m_minute = min;
		m_second = sec;
	}

	public MyDate(DateTime date){
		m_year = date.Year;
		m_month = date.Month;
		m_day = date.Day;
		m_hour = date.Hour;
		m_minute = date.Minute;
		m_second = date.Second;
	}

	/// <summary>
	/// Builds a new DateTime on each call; DateTime's constructor throws on out-of-range fields,
	/// such as the month 0 left by the parameterless constructor.
	/// </summary>
	public DateTime GetDateTime(){
		return new DateTime(m_year,m_month,m_day,m_hour,m_minute,m_second);
	}

	/// <summary>
	/// An instance property that ignores this object's fields and returns a fresh snapshot of the
	/// local time, truncated to whole seconds.
	/// </summary>
	public MyDate now{
		get{
			return new MyDate(DateTime.Now);
		}
	}

	public int year{
		get{return m_year;}
		set{m_year = value;}
	}

	public int month{
		get{return m_month;}
		set{m_month = value;}
	}
	
	public int day{
		get{return m_day;}
		set{m_day = value;}
	}

	public int hour{
		get{return m_hour;}
		set{m_hour = value;}
	}

	public int minute{
		get{return m_minute;}
		set{m_minute = value;}
	}

	public int second{
		get{return m_second;}
		set{m_second = value;}
	}
}
