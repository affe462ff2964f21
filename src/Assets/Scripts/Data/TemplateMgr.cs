using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// 템플릿 한 줄의 공통 부분 : 번호로 찾는다
/// </summary>
public class BaseTemplate
{
    public int Index;   //번호
}

/// <summary>
/// 템플릿 관리 매니저 공통 부분
/// Resources 의 텍스트(JSON 배열, 한 줄 = 템플릿 하나)를 읽어 번호로 찾아준다
/// </summary>
public class TemplateMgr<T> where T : BaseTemplate
{
    protected List<T> m_List = new List<T>();                   //데이터 순서
    private Dictionary<int, T> m_Dic = new Dictionary<int, T>();  //번호 -> 템플릿

    /// <summary>
    /// Template 로드
    /// </summary>
    public void OnDataLoad(string _path)
    {
        TextAsset textAsset = Resources.Load<TextAsset>(_path);
        if (textAsset == null)
        {
            Debug.LogError("Template 없음 : " + _path);
            return;
        }

        m_List = JsonConvert.DeserializeObject<List<T>>(textAsset.text);
        m_Dic.Clear();

        for (int i = 0; i < m_List.Count; i++)
        {
            m_Dic[m_List[i].Index] = m_List[i];
        }
    }

    /// <summary>
    /// 번호로 템플릿 찾기 (없으면 null)
    /// </summary>
    public T GetTemplate(ushort _index)
    {
        T template;
        m_Dic.TryGetValue(_index, out template);
        return template;
    }

    public int GetCount()
    {
        return m_List.Count;
    }
}

public class UnitTemplateMgr : TemplateMgr<UnitTemplate>
{
    /// <summary>
    /// 해당 등급의 유닛들 (데이터 순서)
    /// </summary>
    public List<UnitTemplate> GetGrade(int _grade)
    {
        return m_List.FindAll(x => x.Grade == _grade);
    }

    /// <summary>
    /// 등급과 등급 내 번호로 유닛 찾기
    /// </summary>
    public UnitTemplate GetGradeNum(int _grade, int _gradeNum)
    {
        return m_List.Find(x => x.Grade == _grade && x.GradeNum == _gradeNum);
    }
}

public class StageTemplateMgr : TemplateMgr<StageTemplate> { }
public class SkillTemplateMgr : TemplateMgr<SkillTemplate> { }
public class UITemplateMgr : TemplateMgr<UITemplate> { }
public class BossTemplateMgr : TemplateMgr<BossTemplate> { }
public class ItemTemplateMgr : TemplateMgr<ItemTemplate> { }
public class BuildTemplateMgr : TemplateMgr<BuildTemplate> { }
public class CouponTemplateMgr : TemplateMgr<CouponTemplate> { }
