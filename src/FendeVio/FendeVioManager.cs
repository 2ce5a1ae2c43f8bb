using UnityEngine;
using FendeVio.Model;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace FendeVio
{
	/// <summary>
	/// Shared settings and runtime state for the loader. loadState and configuration are written
	/// while the game runs.
	/// </summary>
	[CreateAssetMenu(fileName = "FendeVio", menuName = "FendeVio")]
	public class FendeVioManager : ScriptableObject {
		public string userId;
		public string configurationPath;
		public string assetsBundleName;
		public string configBundleName;
		/// <summary>
		/// 프리팹 번들 이름
		/// </summary>
		public string prefabsBundleName;
		/// <summary>
		/// 공지 프리팹 이름
		/// </summary>
		public string announcementPrefabName;
		/// <summary>
		/// 이벤트 프리팹 이름
		/// </summary>
		public string eventPrefabName;
		/// <summary>
		/// 주어진 asset bundle url에 설정 파일로 연결하고 불러올 말한다.
		/// </summary>
		public string configName;
		/// <summary>
		/// 실제 AssetBunle 매니저 이름
		/// </summary>
		public string assetbundleManagerObjectName;
		/// <summary>
		/// asset bundle을 초기화 할지 여부
		/// </summary>
		public bool initAssetBundleManager;

		/// <summary>
		/// FendeVio 로딩 상태
		/// </summary>
		public Enum.LoadState loadState;

		/// <summary>
		/// config 파일 설정
		/// </summary>
		public FendeVio.Model.Configuration configuration;
	}
}
