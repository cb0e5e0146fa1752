/*
 * Builds a 42-cell month grid by cloning one template date cell, fills it for the month held in
 * _dateTime, and lets the user step by year or month. ShowCalendar toggles the panel and remembers
 * which Text receives the choice; a cell click comes back through CalendarDateItem to
 * OnDateItemClick. That method rebuilds the date from the header year and month texts plus the
 * cell's day text. It writes the result to the target Text, to dateM as day/month/year, and to
 * date as whole milliseconds since 1 January 1970.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class CalendarController : MonoBehaviour
{
    //日历界面
    public GameObject _calendarPanel;
    //年份
    public Text _yearNumText;
    //月份
    public Text _monthNumText;
    //日期
    public Text _currentDate;
    //DateItem预设体
    public GameObject _item;
    //日历日期的总数量每个月最多6排
    private const int _totalDateNum = 42;

    //时间模型
    private DateTime _dateTime;
    //列表
    public List<GameObject> _dateItems = new List<GameObject>();
    /// <summary>
    /// Set to this instance in Start.
    /// </summary>
    public static CalendarController _calendarInstance;

    /// <summary>
    /// Receives the chosen date text and is assigned only by ShowCalendar.
    /// </summary>
    private Text _target;

    /// <summary>
    /// Milliseconds from 1970-01-01 to local midnight of the chosen day, as digits; one day after
    /// the epoch gives "86400000".
    /// </summary>
    public string date;
    /// <summary>
    /// Day, month and year separated by slashes, with no zero padding.
    /// </summary>
    public string dateM;
    void Start()
    {
        _calendarInstance = this;
        //获取_item的位置
        Vector3 _itemPosition = _item.transform.localPosition;
        // Clearing first makes index 0 the template itself, so the list lines up with grid cells 0
        // to 41.
        _dateItems.Clear();
        //把第一个添加到列表中
        _dateItems.Add(_item);

        // Building the date from its parts drops the time of day, so the millisecond count is a
        // whole number of days.
        DateTime origin = new DateTime(1970, 1, 1);
        DateTime given = new DateTime(DateTime.Now.Year , DateTime.Now.Month , DateTime.Now.Day);
        TimeSpan diffDate = given - origin;
        date = diffDate.TotalMilliseconds.ToString("####");
        dateM = DateTime.Now.Day+"/"+ DateTime.Now.Month + "/" + DateTime.Now.Year;

        // The template is cell 0 and also needs the back-reference for its clicks.
        _item.GetComponent<CalendarDateItem>()._calendarInstance = this;
        // Starts at 1 because the template fills cell 0; cell i goes to column i % 7 and row i /
        // 7, so i = 9 lands two widths right of and one height below the template.
        for (int i = 1; i < _totalDateNum; i++)
        {
            //创建item
            GameObject _newItem = Instantiate(_item);
            //创建RectTransform组件
            RectTransform _rt = _newItem.GetComponent<RectTransform>();
            //创建名称
            _newItem.name = "Item" + (i+1).ToString();
            //设置父物体
            _newItem.transform.SetParent(_item.transform.parent);
            //初始化大小
            _newItem.transform.localScale = Vector3.one;
            //初始化角度
            _newItem.transform.localRotation = Quaternion.identity;
            //赋值
            _newItem.transform.localPosition = new Vector3(i % 7 * _rt.sizeDelta.x + _itemPosition.x, _itemPosition.y - (i / 7) * _rt.sizeDelta.y, _itemPosition.z);

            _newItem.GetComponent<CalendarDateItem>()._calendarInstance = this;
            //添加到列表中
            _dateItems.Add(_newItem);
        }

        // Only the year and month of this value matter to the grid; the day is used only in the
        // text below.
        _dateTime = DateTime.Now;
        _currentDate.text = _dateTime.Day + "/" + _dateTime.Month + "/" + _dateTime.Year;

        CreateCalendar();
        // The grid is built while the panel is active, then hidden until ShowCalendar opens it.
        _calendarPanel.SetActive(false);
    }

    /// <summary>
    /// Refreshes date, _dateTime and the current-date label on every enable, but does not rebuild
    /// the grid or touch dateM.
    /// </summary>
    private void OnEnable()
    {
        DateTime origin = new DateTime(1970, 1, 1);
        DateTime given = new DateTime(DateTime.Now.Year , DateTime.Now.Month , DateTime.Now.Day);
        TimeSpan diffDate = given - origin;
        date = diffDate.TotalMilliseconds.ToString("####");
        _dateTime = DateTime.Now;
        _currentDate.text = _dateTime.Day + "/" + _dateTime.Month + "/" + _dateTime.Year;
    }

    /// <summary>
    /// If the first of the month is a Wednesday, weekDay is 3, cells 0 to 2 stay hidden and cell 3
    /// shows 1. Days are counted while they stay in the same month, so a 30-day month fills cells 3
    /// to 32 and hides the rest.
    /// </summary>
    private void CreateCalendar()
    {
        //获取当年当月
        //获取指定日期前或者后多少天
        //查找当月的第一天是星期几，当月开始需要空白几个格子
        //例如    当月开始日期10月1号    今天9月11号     获取10月第一天的日期时间     AddDays(负数的天数为前几天)
        DateTime firstDayInMonth = _dateTime.AddDays(-(_dateTime.Day - 1));
        //数字日期
        int day = 0;
        //计算需要空白格子的数量
        int weekDay = GetDays(firstDayInMonth.DayOfWeek);
        for (int i = 0; i < _totalDateNum; i++)
        {
            // Every cell is hidden first so that cells left over from a longer month do not stay
            // visible.
            _dateItems[i].SetActive(false);
            //从星期几开始
            if (i >= weekDay)
            {
                //在1号和当前月份相同时
                if (firstDayInMonth.AddDays(day).Month == firstDayInMonth.Month)
                {
                    _dateItems[i].SetActive(true);
                    // This first child Text is the same one CalendarDateItem reads back when the
                    // cell is clicked.
                    Text label = _dateItems[i].GetComponentInChildren<Text>();
                    label.text = (day + 1).ToString();
                    day++;
                }
            }
        }
        
        // OnDateItemClick parses these two labels back into numbers, so they must hold only the
        // year and month.
        _yearNumText.text = _dateTime.Year.ToString();
        _monthNumText.text = _dateTime.Month.ToString();
    }

    //返回日期
    private int GetDays(DayOfWeek day)
    {
        // Sunday is the first column; the counts match DayOfWeek's own values, Sunday 0 through
        // Saturday 6.
        switch (day)
        {
            case DayOfWeek.Monday:
                return 1;
            case DayOfWeek.Tuesday:
                return 2;
            case DayOfWeek.Wednesday:
                return 3;
            case DayOfWeek.Thursday:
                return 4;
            case DayOfWeek.Friday:
                return 5;
            case DayOfWeek.Saturday:
                return 6;
            case DayOfWeek.Sunday:
                return 0;
            default:
                return 0;
        }
    }

    public void YearPrev()
    {
        //AddYears(负数为前几年)
        _dateTime = _dateTime.AddYears(-1);
        CreateCalendar();
    }

    public void YearNext()
    {
        _dateTime = _dateTime.AddYears(1);
        CreateCalendar();
    }

    public void MonthPrev()
    {
        // AddMonths shortens the day when the target month is shorter, for example the 31st
        // becomes the 30th; only the month is shown.
        _dateTime = _dateTime.AddMonths(-1);
        CreateCalendar();
    }

    public void MonthNext()
    {
        _dateTime = _dateTime.AddMonths(1);
        CreateCalendar();
    }

    /// <summary>
    /// show panel and get the input field to input
    /// </summary>
    /// <param name="target">input field</param>
    public void ShowCalendar(Text target)
    {
        // Hiding the panel leaves _target as it was.
        if (_calendarPanel.activeSelf)
        {
            Debug.Log("not active");
            _calendarPanel.SetActive(false);
        }
        else
        {
            Debug.Log("active");
            _calendarPanel.SetActive(true);
            _target = target;
        }
    }
    private int parseStrin(string data)
    {
        int _d;
        // A string that fails to parse yields 0, and a zero year, month or day makes the DateTime
        // constructor throw ArgumentOutOfRangeException.
        Int32.TryParse(data, out _d);

        return _d;
    }
    /// <summary>
    /// Sets date and dateM to today but leaves _dateTime, the grid and _target alone; Unity also
    /// calls a MonoBehaviour method with this name when the component is reset in the editor.
    /// </summary>
    public void Reset()
    {
        DateTime _d = System.DateTime.Now.Date;

        _currentDate.text = _d.Day + "/" + _d.Month + "/" + _d.Year;
        dateM = _currentDate.text;
        DateTime origin = new DateTime(1970, 1, 1);
        TimeSpan diffDate = _d - origin;
        date = diffDate.TotalMilliseconds.ToString("####");
    }
    //每个item选中的时候
    public void OnDateItemClick(string day)
    {
        //根据item上的日期获取到当天
        DateTime origin = new DateTime(1970, 1, 1);
        // Year and month come from the header texts, so the result is in the month on screen, not
        // in _dateTime.
        TimeSpan diffDate = new DateTime(parseStrin(_yearNumText.text), parseStrin(_monthNumText.text), parseStrin(day)) - origin;
        Debug.Log(diffDate.TotalMilliseconds.ToString("####"));
        date = diffDate.TotalMilliseconds.ToString("####");
        dateM = day + "/" + _monthNumText.text + "/" + _yearNumText.text;
        // ShowCalendar must have set _target before any cell is clicked.
        _target.text = day + "/" + _monthNumText.text + "/" + _yearNumText.text;
        _calendarPanel.SetActive(false);
    }
}
