using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MYOB.AccountRight.SDK;
using MYOB.AccountRight.SDK.Contracts;
using VelriRen.MyobLiveIntegration.MYOBLive.Entities;

namespace VelriRen.MyobLiveIntegration.MYOBLive.Views
{
    /// <summary>The view that lists a library's company files.</summary>
    public interface ICompanyFileView
    {
        /// <summary>The connection whose library is listed.</summary>
        MyobCompanyFile CompanyFile { get; }

        /// <summary>Shows the library's company files; called on the thread that asked, or from a worker for the async load.</summary>
        void ShowCompanyFiles(IList<CompanyFile> files, string error);
    }

    /// <summary>Lists the company files of the library that the view's MyobCompanyFile names.</summary>
    public class CompanyFilePresenter
    {
        private readonly ICompanyFileView _view;

        public CompanyFilePresenter(ICompanyFileView view)
        {
            _view = view;
        }

        /// <summary>Starts with an empty list.</summary>
        public void Initialise()
        {
            _view.ShowCompanyFiles(new List<CompanyFile>(), null);
        }

        public void LoadFilesInLibrarySync()
        {
            CompanyFile[] files;
            try
            {
                files = new CompanyFileService(_view.CompanyFile.LibraryUri).GetRange();
            }
            catch (Exception ex)
            {
                _view.ShowCompanyFiles(new List<CompanyFile>(), ex.Message);
                return;
            }
            _view.ShowCompanyFiles(files, null);
        }

        public void LoadFilesInLibraryAsync()
        {
            Task.Run(() => LoadFilesInLibrarySync());
        }
    }
}
