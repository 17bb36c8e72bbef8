/*
 * Fetches per-unit supervision statistics for the current user, shows them as a bindable
 * collection, and caches them locally under a per-user key. The constructor starts the fetch
 * without awaiting it, so LstGiamSat stays null until the query returns. The query parameters are
 * built from the user's stored identifiers.
 */
using Akavache;
using NugetNavigation;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Utils;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.ObjectModel;

namespace QLXayDungModule.CommonsView.ThongKe_GiamSat
{
    public class GiamSatTheoDonViViewModel : MainViewModelBase
    {
        private IThongKe _thongkedb;
        private readonly IConfigUserDialog configUserDialog;
        private readonly IConfigUtils configUtils;
        private readonly IConfigData configData;
        #region Data
        private ObservableCollection<GiamSatDonVi> _lstGiamSat;
        public ObservableCollection<GiamSatDonVi> LstGiamSat { get => _lstGiamSat; set { SetProperty(ref _lstGiamSat, value); } }

        #endregion Data
        public GiamSatTheoDonViViewModel(INavigationService navigationService, IThongKe thongKe,IConfigUserDialog configUserDialog,IConfigUtils configUtils,IConfigData configData) : base(navigationService)
        {
            this.configUserDialog = configUserDialog;
            this.configData = configData;
            this.configUtils = configUtils;
            _thongkedb = thongKe;
            Get_ThongKeCongTrinh();

        }
        /// <summary>
        /// Being async void, it catches and logs an exception from the query or cache write
        /// itself, as none reaches the constructor that starts it.
        /// </summary>
        async private void Get_ThongKeCongTrinh()
        {
            try
            {
            var param = new Param_CongTrinh();
            param.UserID = configData.GetUserID();
            param.MaDonVi = configData.GetMaDonVi();
            param.DonViID = configData.GetDonViID().ToString();
            param.RoleName = configData.GetRoleNameXayDung();
            param.PhuongXaID = configData.GetPhuongXaID();
            var lstData = await _thongkedb.Get_ListGiamSatDonVi(param);
            // A null result leaves both the current list and the cache unchanged.
            if (lstData != null)
            {
                LstGiamSat = new ObservableCollection<GiamSatDonVi>(lstData);

                // The cache key includes the user ID, so "u1" gives "u1_GiamSatCongTrinh" and each
                // user's saved list is kept separate.
                await BlobCache.LocalMachine.InsertObject(configData.GetUserID() + "_GiamSatCongTrinh", LstGiamSat);
            }
            }
            catch (Exception ex)
            {
                // The error is logged with the class and method names instead of being rethrown,
                // and LstGiamSat keeps its previous value.
                WriteLogApp.ExceptionLog(ex, nameof(GiamSatTheoDonViViewModel), nameof(Get_ThongKeCongTrinh));
            }
        }
    }

}
