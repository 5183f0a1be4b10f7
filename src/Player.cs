using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class Player : Unit
{
	private float _fSkillGuage;
	public float fSkillGauge
	{
		get { return _fSkillGuage; }
		set
		{
			_fSkillGuage = value;
			
			// While a skill runs the bar shows remaining turns, so the gauge is not drawn. Width
			// is 348 times gauge over max, max 0 counted as 1: 5 of 10 gives 174.
			if ( _remain <= 0 )
                imgSkillFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 348 * Mathf.Clamp(_fSkillGuage / (fSkillMax == 0 ? 1 : fSkillMax), 0, 1));
		}
	}
	
	public float fSkillMax;
	
	public ParticleElt  psGuard;
	public ParticleElt  psHeal;

	public Image		imgSkillFill;
	public Image		imgSkillAura;
	
	public Image		imgAddFill;
	
	public GameObject	goSkill;
	
	float		fTempHP;
	
	public int			nSkillDuration;
	
	private int		_remain;

	public int nRemain
	{
		get { return _remain; }
		set
		{
			_remain = value;
			
			imgSkillAura.enabled = _remain > 0;
			
			if ( _remain > 0 )
			{
				float fRemain = 1;
				
				if ( nSkillDuration != 0 )
				{
					fRemain = ( float )_remain / nSkillDuration;
				}
				
                imgSkillFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 348 * fRemain);
			}
			else
			{
			    // Self-assignment redraws the gauge bar once the skill has ended.
			    fSkillGauge = fSkillGauge;
			}
		}
	}
	
	public ObscuredFloat[]		fStat		= new ObscuredFloat[37];
	
	public RectTransform        rtChar;
	
	public void SetPlayer( short _sID )
	{
        sID                 = _sID;
		
		for ( int i = 0; i < fStat.Length; i++ )
		    fStat[i] = 0;
		
		CC.UnitData dataUnit   = BData.GetUnit( sID );
                
        imgChar.sprite      = RSMgr.GetSprite( dataUnit.strSprite );
        
		fStat           = Info.GetStat( sID );
		
		int nLevel      = Info.GetPlayerUnit( sID ).nLevel;
		
		// Used only in manual play; the 30 extra max HP is kept in fTempHP so the health bar draws
		// it as a separate segment.
		if ( Info.bAutoPlay == false && Info.save.nStartItem[(int)CC.StartItem.eMoreHealth] > 0 )
		{
			Info.save.nStartItem[(int)CC.StartItem.eMoreHealth]--;
			
			fStat[(int)CC.Stat.eBHP]		+= 30f;
			fTempHP			= 30f;
		}

		// Trait bonuses apply only when the current hero is not the one granting them.
		if ( sID != 1 && Info.GetTrait( CC.Trait.eRangers ) > 0 )
			fStat[(int)CC.Stat.eBMisFeRe]   += Info.GetUnitPower1( 1 ) * 0.2f;
		
		if ( sID != 2 && Info.GetPlayerUnit( 2 ).bOwn && Info.GetTrait( CC.Trait.eRangers ) > 0 )
			fStat[(int)CC.Stat.eBCrRate]	+= Info.GetUnitPower1( 2 ) * 0.2f;

		if ( sID != 7 && Info.GetPlayerUnit( 7 ).bOwn && Info.GetTrait( CC.Trait.eRangers ) > 0 )
			fStat[(int)CC.Stat.eHeal]   += 10;
				
		fHP				= fMaxHP			= fStat[(int)CC.Stat.eBHP];
		
		// Truncated: fTurn 5, fTurnGrow 0.5 and level 3 give 6.
		nSkillDuration      = ( int )(dataUnit.fTurn + dataUnit.fTurnGrow * nLevel );
		nRemain             = 0;
		
		SetSkill( sID );
		
		RefreshHP();
	}

	private void SetSkill( short sID )
	{
		CC.UnitData dataUnit   = BData.GetUnit( sID );
		int nLevel      = Info.GetPlayerUnit( sID ).nLevel;
		
		fSkillGauge		= 0;
		
		// IDs not listed keep the previous fSkillMax and skill bar state.
		switch ( sID )
		{
			case 0://	에이	공격 적중시 30% 확률로 자리 교체
			case 1://	비트	스킬 발동시 전체 공격속도 20% 강화
			case 2://	베아	공격 적중시 얻은 경험치 일부를 즉시 적용
			case 3://	오카	공격 적중시 30% 확률로 에너미 냉동, 기본 4초
			case 4://	마르케스	히어로 등장확률 15% 추가
			case 5://	자비에	스킬 발동시 20초 동안 공격속도 50% 강화
			case 6://	나타샤	적 처치시 20% 확률로 체력 20% 회복
			case 7://	니콜라이	에너미 턴마다 히로 체력 5% 회복
			case 8://	준	도망치면 50% HP 상태로 전투 재개 (10% 확률로 적합류)
				fSkillMax	= 0;
				goSkill.SetActive(false);
				break;
			case 11://	에밀	공격 5 동작마다 전체 공격속도 50% 증가 5초 동안 유지, 스킬 발동 후 20초 동안 쿨다운
			case 12://	니코		
			case 13://	루아	
			case 14://	알렉스	
			case 15://	드리안	
			case 17://	예니	
				goSkill.SetActive(true);
				fSkillMax	    = dataUnit.fSp1 + dataUnit.fSp1Grow * nLevel;
				break;
			case 16://	콘	10턴마다 스킬발동, 스킬 발동시 20% 추가 경험치 흭득. 턴당 상승치 상승
				goSkill.SetActive(true);
				fSkillMax   = 10;
				break;
		}
	}

	public void DoKill()
	{
		switch ( sID )
		{
			case 6://	나타샤		20% 확률로 체력 20% 회복 - 킬당 게이지 할당
				UseSkill();
				break;
		}
	}

	public void DoAttack()
	{
		switch ( sID )
		{
			case 5://	자비에		공격횟수 5회시 마다 스킬 발동 (AC 20초동안 공격속도 50% 강화) - 히로 동작당 게이지 할당
				UseSkill();
				break;
		}
	}

	public void DoHit()
	{
		switch ( sID )
		{
			case 13://	루아		공격 적중 시 게이지 3 상승 - 히로 피격당 게이지 할당
				fSkillGauge += 3;
				CheckUseSkill();
				break;
		}
	}

	public void DoPerfect()
	{
		switch ( sID )
		{
			case 4://	마르케스		'10% 확률로 추가 스킬 획득 (스킬 상점 핫딜) - perfect당 게이지 할당
				// Chance is GetUnitPower1 in percent; Random.Range(0, 100) gives 0 to 99, so 15
				// means 15%.
				if ( Random.Range( 0, 100 ) < Info.GetUnitPower1( sID ) )
					UseSkill();
				break;
			case 14://	알렉스	'공격 적중 시 게이지 1 상승
				fSkillGauge ++;
				CheckUseSkill();
				break;
		}
	}

	public void DoCritical()
	{
		switch ( sID )
		{
			case 12://	니코		'크리티컬 데미지시 3초간 1/5 빨라짐 AS - mega당 게이지 할당
				fSkillGauge ++;
				CheckUseSkill();
				break;
			case 15://	드리안		'크리티컬 데미지 50% 증가 - mega당 게이지 할당
				fSkillGauge ++;
				CheckUseSkill();
				break;
			case 14://	알렉스	'공격 적중 시 게이지 1 상승
				fSkillGauge ++;
				CheckUseSkill();
				break;
		}
		// Runs on every critical, apart from the gauge.
		if ( sID == 15 )
			UseSkill2();
	}

	public void DoBlock()
	{
		switch ( sID )
		{
			case 13://	루아	루아	블락 발동 시 게이지 1 상승
				fSkillGauge ++;
				CheckUseSkill();
				break;
		}
	}

	public void DoEscape()
	{
		switch ( sID )
		{
			case 8://	준		도망치면 스킬 발동해서 50% 체력으로 전투 재개
				UseSkill();
				break;
		}
	}

	public void DoNextTurn( int nCombo, int nCurrent )
	{
		nRemain = nCurrent;

		switch ( sID )
		{
			case 16://	콘		10턴 지날 때 마다 페이즈 종료시 스킬 발동
				fSkillGauge ++;
				CheckUseSkill();
				break;
			case 11://	에밀		페이즈 종료시 +1
				fSkillGauge += 1 + nCombo / ( 100f + nCombo );
				CheckUseSkill();
				break;
			case 17://	예니		페이즈 종료시 +1
				fSkillGauge ++;
				CheckUseSkill();
				break;
		}
	}

	void CheckUseSkill()
	{
		if ( fSkillMax <= fSkillGauge )
			UseSkill();
	}

	void UseSkill()
	{
	    fSkillGauge = 0;

        PageBattle.obj.OnPlayerSkill( sID );
	}

	void UseSkill2()
	{
        PageBattle.obj.OnPlayerSkill2( sID );
	}

	public void MoveTo( bool bLeft )
	{
		// Steps one lane and stays put at an edge; the +1 and -1 steps assume the lanes run left
		// to right in enum order.
		if ( !bLeft && ePos != CC.Position.eRight )
			ePos= ePos + 1;
		else if ( bLeft && ePos != CC.Position.eLeft )
			ePos = ePos - 1;
		
		MoveTo( ePos );
	}


	void MoveTo( CC.Position _pos )
	{
	    ePos = _pos;

        float fX = 0;
        
        switch ( ePos )
        {
            case CC.Position.eLeft:
                fX = -240f;
                break;
            case CC.Position.eRight:
                fX = 240f;
                break;
        }
        
        LeanTween.cancel(rtChar.gameObject);
		LeanTween.moveX(rtChar, fX, 0.1f).setEase(LeanTweenType.easeInOutCirc);
	}
	
	protected override void RefreshHP()
	{
		float fRate = Mathf.Clamp( fHP / fMaxHP, 0, 1 );

		// At 60% HP or more the bar is green, at 40% yellow, at 15% or less red.
		imgFill.color	= new Color( Mathf.Clamp( (0.6f - fRate) * 5, 0, 1 ), 1f - Mathf.Clamp( (0.4f - fRate) * 4, 0, 1 ), 0, 1 );

		fRate *= 372; 
		
		// Below 16 of the 372 width the bar is held at 16 and cut by fill: 2% HP gives 7.44, fill
		// 0.465.
		if(fRate < 16)
		{
			imgFill.type	= Image.Type.Filled;
			imgFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 16);
			imgFill.fillAmount	= fRate / 16;
		}
		else
		{
			imgFill.type	= Image.Type.Sliced;
			
			// While HP lies inside the temporary bonus, the main bar stops at the base share and
			// imgAddFill reaches current HP: max 130, bonus 30, HP 120 give about 286 and 343.
			if ( fHP >= fMaxHP - fTempHP )
                imgFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 372 * Mathf.Clamp((fMaxHP - fTempHP) / fMaxHP, 0, 1));
			else
                imgFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 372 * Mathf.Clamp(fHP / fMaxHP, 0, 1));
			
			imgFill.fillAmount	= 1;
		}

		if ( fHP >= fMaxHP - fTempHP )
            imgAddFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 372 * Mathf.Clamp(fHP / fMaxHP, 0, 1));
		else
            imgAddFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);
	}
}
