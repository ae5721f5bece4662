/*
 * Backs the online payment screens. It loads the user's payment lines and payment-request history
 * from EpaymentService, labels and colors each item by status, and filters both lists in memory as
 * search text changes. Paying goes through AddPayement, which registers a payment request and
 * hands its id to CMIPayement. That call wraps the gateway's fields in a self-submitting form and
 * pushes E_PaymentCMIPage bound to this same instance. Detail loading and paying both branch on
 * PayementType, and the detail methods fill DetailDemandePaiement and then derive the cancel and
 * pay button flags from its status id and expiry.
 */
using Acr.UserDialogs;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Services;
using ZalnoZo.XForms.Views.Social.E_payment;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ZalnoZo.XForms.ViewModels
{
    /// <summary>
    /// One instance is shared by the list, history and CMI pages, because those pages are
    /// constructed with this object; selections and loaded details therefore carry across
    /// navigation.
    /// </summary>
    public class E_PaymentViewModel : ViewModelBase
    {
        ObservableCollection<DtoLignePaiementEnligneMobile> paymentList;
        DtoLignePaiementEnligneMobile selectedEPaymentItem;
        DtoDemandePaiementEnLigneMobileInitEdit selectedDemandePaymentItem;
        DtoDemandePaiementEnLigneMobileDetail detailDemandePaymentItem;
        /// <summary>
        /// Unfiltered snapshot of the last loaded payment lines. Searches filter from this copy, so
        /// clearing the search text brings back the full list.
        /// </summary>
        List<DtoLignePaiementEnligneMobile> tempPaymentList;
        DtoMobilePayerOutput addPayementOutput;
        /// <summary>
        /// Holds the gateway response. After CMIPayement has run, its CMIHtmlContent holds the
        /// wrapped HTML page, not the Base64 text the service sent.
        /// </summary>
        DtoMobilePayerOutput cmiPayementOutput;
        DtoLignePaiementEnligneMobile detailLignePaiement;
        string searchText;

        ObservableCollection<DtoDemandePaiementEnLigneMobileInitEdit> historiqueList;
        /// <summary>
        /// Unfiltered snapshot of the last loaded history, used the same way as tempPaymentList by
        /// the history search.
        /// </summary>
        List<DtoDemandePaiementEnLigneMobileInitEdit> tempHistoriqueList;
        DtoDemandePaiementEnLigneMobileDetail detailDemandePaiement;
        string searchHistoriqueText;
        EnumPayementType payementType;
        bool isCancelVisible;
        /// <summary>
        /// Starts true so the pay button shows before any detail has been loaded and
        /// SetButtonsVisbility has run.
        /// </summary>
        bool isPayVisible = true;

        /// <summary>
        /// Passes null navigation, logger and validator to the base; the members below navigate
        /// through Application.Current.MainPage.Navigation instead.
        /// </summary>
        internal E_PaymentViewModel() : base(null, null, null) { }

        /// <summary>
        /// Liste Des Paiements en Ligne
        /// </summary>
        public ObservableCollection<DtoLignePaiementEnligneMobile> PaymentList
        {
            get { return paymentList; }
            set
            {
                paymentList = value;
                OnPropertyChanged("PaymentList");
            }
        }

        /// <summary>
        /// Le E-Paiement Selectionnée
        /// </summary>
        public DtoLignePaiementEnligneMobile SelectedEPaymentItem
        {
            get => selectedEPaymentItem;
            set => SetProperty(ref selectedEPaymentItem, value);
        }

        /// <summary>
        ///Le E-Paiement Estivage Selectionnée  
        /// </summary>
        public DtoDemandePaiementEnLigneMobileInitEdit SelectedDemandePaymentItem
        {
            get => selectedDemandePaymentItem;
            set => SetProperty(ref selectedDemandePaymentItem, value);
        }

        /// <summary>
        /// Detail Demande Paiment Estivate
        /// </summary>
        public DtoDemandePaiementEnLigneMobileDetail DetailDemandePaymentItem
        {
            get => detailDemandePaymentItem;
            set => SetProperty(ref detailDemandePaymentItem, value);
        }

        /// <summary>
        /// Liste Des Payment Temporaire
        /// </summary>
        public List<DtoLignePaiementEnligneMobile> TempPaymentList { get => tempPaymentList; set => tempPaymentList = value; }

        /// <summary>
        ///Output Model Add Payment 
        /// </summary>
        public DtoMobilePayerOutput AddPayementOutput { get => addPayementOutput; set => SetProperty(ref addPayementOutput, value); }

        /// <summary>
        /// Output Model CMI Payment
        /// </summary>
        public DtoMobilePayerOutput CmiPayementOutput { get => cmiPayementOutput; set => SetProperty(ref cmiPayementOutput, value); }

        /// <summary>
        /// Detail Ligne Paiment En Ligne 
        /// </summary>
        public DtoLignePaiementEnligneMobile DetailLignePaiement { get => detailLignePaiement; set => SetProperty(ref detailLignePaiement, value); }

        /// <summary>
        ///Champs Recherche Payement
        /// </summary>
        public string SearchText
        {
            get => searchText;
            set
            {
                SetProperty(ref searchText, value);
                // Every change reruns the filter at once. SetProperty stores the value first, so
                // the command receives the new text.
                Cherche_Command.Execute(searchText);
            }
        }

        /// <summary>
        /// Liste Des Historiques Paimements
        /// </summary>
        public ObservableCollection<DtoDemandePaiementEnLigneMobileInitEdit> HistoriqueList
        {
            get { return historiqueList; }
            set
            {
                historiqueList = value;
                OnPropertyChanged("HistoriqueList");
            }
        }

        /// <summary>
        ///Liste Temporaire Histroique Paiement 
        /// </summary>
        public List<DtoDemandePaiementEnLigneMobileInitEdit> TempHistoriqueList { get => tempHistoriqueList; set => tempHistoriqueList = value; }

        /// <summary>
        ///Detail Historique Paiement 
        /// </summary>
        public DtoDemandePaiementEnLigneMobileDetail DetailDemandePaiement
        {
            get => detailDemandePaiement;
            set => SetProperty(ref detailDemandePaiement, value);
        }

        /// <summary>
        ///Champs Recherche Historique Paiement
        /// </summary>
        public string SearchHistoriqueText
        {
            get => searchHistoriqueText;
            set
            {
                SetProperty(ref searchHistoriqueText, value);
                // Same immediate filtering as SearchText, applied to the history list.
                Cherche_Historique_Command.Execute(searchHistoriqueText);
            }
        }

        /// <summary>
        /// le Type paiement
        /// </summary>
        public EnumPayementType PayementType { get => payementType; set => payementType = value; }

        /// <summary>
        /// Annuler visibility
        /// </summary>
        public bool IsCancelVisible { get => isCancelVisible; set => SetProperty(ref isCancelVisible, value); }

        /// <summary>
        /// payer visibility
        /// </summary>
        public bool IsPayVisible { get => isPayVisible; set => SetProperty(ref isPayVisible, value); }
        /// <summary>
        /// Get Paiment Liste 
        /// </summary>
        /// <returns></returns>
        public async Task<ObservableCollection<DtoLignePaiementEnligneMobile>> GetPaymentList()
        {
            try
            {
                EpaymentService epaymentService = new EpaymentService();
                var list = await epaymentService.GetListMesPaiementEnLigne();
                // The service result replaces the bound list in one notification. A null result
                // makes the collection constructor throw, and the catch then returns an empty list
                // while PaymentList keeps its previous value.
                PaymentList = new ObservableCollection<DtoLignePaiementEnligneMobile>(list);
                if (PaymentList != null)
                {
                    foreach (DtoLignePaiementEnligneMobile item in this.PaymentList)
                    {
                        // Lines without a status are labeled "En cours", so they get a color and
                        // match searches on that text.
                        if (item.StatutActuel == null)
                            item.StatutActuel = "En cours";

                        // The status text is the key into CodeStatutsColor; a missing key or an
                        // empty color leaves EtatBackground unchanged.
                        if (CodeStatutsColor.TryGetValue(item?.StatutActuel ?? "En cours", out string color) &&
                            !string.IsNullOrEmpty(color))
                        {
                            item.EtatBackground = color;
                        }

                    }
                    // The snapshot is taken after decoration, so filtered results keep their
                    // labels and colors.
                    TempPaymentList = PaymentList.ToList();
                    return PaymentList;
                }
                else
                {
                    IsBusy = true;
                }
                return new ObservableCollection<DtoLignePaiementEnligneMobile>();

            }
            catch (Exception ex)
            {
                // Failures are dropped without any message and yield an empty collection.
                return new ObservableCollection<DtoLignePaiementEnligneMobile>();
            }
        }
        /// <summary>
        /// Get Historique Liste
        /// </summary>
        /// <returns></returns>
        public async Task<ObservableCollection<DtoDemandePaiementEnLigneMobileInitEdit>> GetHistoriqueList()
        {
            try
            {
                var epaymentService = new EpaymentService();
                var list = await epaymentService.GetListDemandePaiementEnLigne();
                HistoriqueList = new ObservableCollection<DtoDemandePaiementEnLigneMobileInitEdit>(list);
                if (HistoriqueList != null)
                {
                    foreach (DtoDemandePaiementEnLigneMobileInitEdit item in this.HistoriqueList)
                    {
                        // An item counts as expired when the server flag is set or its
                        // DateExpiration is already past. A null date is replaced by tomorrow, so
                        // undated items do not expire here; a date one hour ago compares below now
                        // and becomes "Expiré".
                        if (item.IsExpired)
                        {
                            item.StatutActuel = "Expiré";
                        }
                        else
                        {
                            if (DateTime.Compare(item.DateExpiration ?? DateTime.Now.AddDays(1), DateTime.Now) < 0)
                                item.StatutActuel = "Expiré";
                        }
                        // A null status looks up the empty string, so only a color registered
                        // under that key applies.
                        if (CodeStatutsColor.TryGetValue(item?.StatutActuel ?? "", out string color) &&
                           !string.IsNullOrEmpty(color))
                        {
                            item.EtatBackground = color;
                        }
                    }
                    TempHistoriqueList = HistoriqueList.ToList();
                    return HistoriqueList;
                }
                else
                {
                    IsBusy = true;
                }
                return new ObservableCollection<DtoDemandePaiementEnLigneMobileInitEdit>();

            }
            catch (Exception ex)
            {
                return new ObservableCollection<DtoDemandePaiementEnLigneMobileInitEdit>();
            }
        }
        /// <summary>
        /// Ajouter un Paiment
        /// </summary>
        public async Task AddPayement(int? estivageDemandeID = null, long? lignePaiement = null)
        {
            // With estivageDemandeID, a request is first created for that stay, and the call
            // recurses with the returned DemandePaiementId as lignePaiement, which takes the line
            // branch. Without it, the line id comes from lignePaiement or, when that is null, from
            // SelectedEPaymentItem. CMIPayement is called only from the line branch, so the stay
            // path reaches it through the recursion.
            try
            {
                var epaymentService = new EpaymentService();
                var paymentInput = new DtoMobilePayerInput();
                if (estivageDemandeID == null)
                {
                    if (lignePaiement == null)
                        paymentInput.IdsLignesDmandesList = new List<long> { SelectedEPaymentItem.LignePaiementEnLigneId.GetValueOrDefault() };
                    else
                        paymentInput.IdsLignesDmandesList = new List<long> { lignePaiement.GetValueOrDefault() };

                    var list = await epaymentService.AddPayement(paymentInput);
                    // A null service result ends the call with no navigation and no message.
                    if (list != null)
                    {
                        AddPayementOutput = list;
                        // The new request's id starts the gateway step; a missing id is sent as 0.
                        await CMIPayement(AddPayementOutput.DemandePaiementId.GetValueOrDefault());
                    }
                }
                else
                {
                    paymentInput.IdDemandeEstivage = estivageDemandeID;
                    var list = await epaymentService.AddPayement(paymentInput);
                    if (list != null)
                    {
                        estivageDemandeID = null;
                        await AddPayement(null, list.DemandePaiementId);
                    }
                }

            }
            catch (Exception ex)
            {
                // Shows the error and resets AddPayementOutput to an empty object, so bindings do
                // not keep the previous result.
                AppsHelper.Snack(ex.Message, exception: ex);
                AddPayementOutput = new DtoMobilePayerOutput();
            }
        }
        /// <summary>
        /// CMI Paiment
        /// </summary>
        public async Task CMIPayement(long demandeId)
        {
            try
            {
                var epaymentService = new EpaymentService();
                

                var paymentInput = new DtoMobilePayerCMIInput();
                paymentInput.DemandeId = demandeId;
                // Sends the request id (from AddPayement or from DetailDemandePaiement via
                // SetPayement) to get the gateway form data.
                var list = await epaymentService.PayementCMI(paymentInput);
                if (list != null)
                {
                    CmiPayementOutput = list;
                    // CMIHtmlContent arrives as Base64 of UTF-8 text; invalid Base64 raises
                    // FormatException, which the catch reports.
                    var data = Convert.FromBase64String(CmiPayementOutput.CMIHtmlContent);
                    var docs = System.Text.Encoding.UTF8.GetString(data);
                    System.Console.WriteLine(docs);
                    // The decoded fragment is placed inside a form posting to GateWayUrl. The
                    // result replaces CMIHtmlContent, so the CMI page reads ready-to-load HTML
                    // from this view model.
                    var strHTML = HtmlBuilder(docs, list.GateWayUrl);
                    System.Console.WriteLine(strHTML);
                    CmiPayementOutput.CMIHtmlContent = strHTML;
                    // Navigation happens only when the service returned a result; the page
                    // receives this instance and reads CmiPayementOutput from it.
                    await Application.Current.MainPage.Navigation.PushAsyncSingle(new E_PaymentCMIPage(this));
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, exception: ex);
                CmiPayementOutput = new DtoMobilePayerOutput();
            }
        }
        /// <summary>
        /// Returns the statement that submits the form named pay_form, the same form HtmlBuilder
        /// emits and submits on load.
        /// </summary>
        public string JavaScriptBuilderFunction()
        {
            string script = "document.pay_form.submit()";

            return script;
        }

        /// <summary>
        /// Builds the page by concatenation: url goes as is into the action attribute, and html is
        /// inserted as is between the form tags, so its inputs become the posted fields. For html
        /// &lt;input name="a" value="1"&gt; and url U, loading the page runs moveWindow, which
        /// POSTs a=1 to U.
        /// </summary>
        public string HtmlBuilder(string html, string url)
        {

            var head = @"
<head>
   <script type=""text/javascript"" language=""javascript"">
    function moveWindow() {
 
     document.pay_form.submit();
    }
</script> </head>";

            var body = @"<body onload=""javascript:moveWindow()"">
 
    <form name=""pay_form"" method=""post"" action=""" + url + @""">
 
 " + html + @"

 
  </form>
 
 </body>";

            var strHTML = @"<html>" + head + " " + body + "</html>";
            return strHTML;
        }

        /// <summary>
        /// Annuler paiement d'une demande 
        /// </summary>
        /// <returns></returns>
        public async Task CancelPayement()
        {
            try
            {
                var epaymentService = new EpaymentService();
                var backOutput = new DtoMobileAnnulerDemandeInput();
                // The request id is narrowed from long to int, and a null id becomes 0. The same
                // id appears in the comment text, so id 42 gives "Annuler la demande 42".
                int id = (int)(DetailDemandePaiement.DemandePaiementEnLigneId.GetValueOrDefault());
                backOutput.demande_id = id;
                backOutput.commentaire = "Annuler la demande " + id;
                var result = await epaymentService.CancelPayement(backOutput);
                // A non-null result pops the current page; a null result leaves it open without
                // feedback.
                if (result != null)
                {
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, exception: ex);
            }
        }
        /// <summary>
        /// Ajouter un Paiement Effectué
        /// </summary>
        /// <returns></returns>
        public async Task SetPayement()
        {
            // LIGNE pays the selected single line through AddPayement, which creates a new
            // request. Other types pay the request already loaded in DetailDemandePaiement through
            // CMIPayement, so GetDetail must have run first; a null DetailDemandePaiement throws
            // here, outside any catch.
            if (PayementType.Equals(EnumPayementType.LIGNE))
                await AddPayement();
            else
                await CMIPayement(DetailDemandePaiement.DemandePaiementEnLigneId.GetValueOrDefault());
        }
        /// <summary>
        /// Detail Paiment En Ligne
        /// </summary>
        /// <returns></returns>
        public async Task GetPayementDetail()
        {
            try
            {
                EpaymentService epaymentService = new EpaymentService();
                // Requires SelectedEPaymentItem. The id goes to the service as text, and a null id
                // becomes an empty string.
                var output = await epaymentService.GetDetailPayement(SelectedEPaymentItem.LignePaiementEnLigneId.ToString());

                if (output != null)
                {
                    DetailLignePaiement = output;
                    // A single line has no request of its own, so a request-shaped detail is built
                    // around it: a one-element line list, the line's status id and total, the
                    // label "En attente de paiement" and "-" as request number. Both payment types
                    // thus end up in DetailDemandePaiement, which SetPayement, CancelPayement and
                    // the button logic read.
                    DetailDemandePaiement = new DtoDemandePaiementEnLigneMobileDetail();
                    var temp = new ObservableCollection<DtoLignePaiementEnligneMobile>
                    {
                        DetailLignePaiement
                    };
                    DetailDemandePaiement.ListeLignesDePaiementEnLigne = temp;
                    DetailDemandePaiement.StatutId = DetailLignePaiement.StatutId;
                    DetailDemandePaiement.StatutActuel = "En attente de paiement";
                    DetailDemandePaiement.NumDemande = "-";
                    DetailDemandePaiement.MontantPaiementTotal = DetailLignePaiement.MontantTotal;
                    var isExpired = false;
                    // A null expiration counts as tomorrow and never expires. A past date switches
                    // the label to "Expiré", zeroes the status id and flags expiry.
                    if (DateTime.Compare(DetailLignePaiement.DateExpiration ?? DateTime.Now.AddDays(1), DateTime.Now) < 0)
                    {
                        DetailDemandePaiement.StatutActuel = "Expiré";
                        DetailDemandePaiement.StatutId = 0;
                        isExpired = true;
                    }
                    if (CodeStatutsColor.TryGetValue(DetailDemandePaiement.StatutActuel ?? "", out string color) &&
                          !string.IsNullOrEmpty(color))
                    {
                        DetailDemandePaiement.EtatBackground = color;
                    }
                    // With isExpired true, status 0 falls into the hiding branch of
                    // SetButtonsVisbility, so an expired line shows neither button.
                    SetButtonsVisbility(DetailDemandePaiement.StatutId.GetValueOrDefault(), isExpired);
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, exception: ex);
            }
        }
        /// <summary>
        /// Detail demande paiment en ligne Estivage
        /// </summary>
        /// <returns></returns>
        /// 
        public async Task GetDemandeDetail()
        {
            try
            {
                EpaymentService epaymentService = new EpaymentService();
                // Requires SelectedDemandePaymentItem; its id is sent as text, with null becoming
                // an empty string.
                var output = await epaymentService.GetDetailDemande(SelectedDemandePaymentItem.DemandePaiementEnLigneId.ToString());

                if (output != null)
                {
                    DetailDemandePaiement = output;
                    var isExpired = false;
                    // Expiry is judged from the first payment line only. An empty line list
                    // throws, and the catch resets DetailDemandePaiement to an empty object.
                    if (DateTime.Compare(DetailDemandePaiement.ListeLignesDePaiementEnLigne[0].DateExpiration ?? DateTime.Now.AddDays(1), DateTime.Now) < 0)
                    {
                        DetailDemandePaiement.StatutActuel = "Expiré";
                        DetailDemandePaiement.StatutId = 0;
                        isExpired = true;
                    }
                    // Same color lookup as the lists, keyed by the possibly overwritten status
                    // label.
                    if (CodeStatutsColor.TryGetValue(DetailDemandePaiement.StatutActuel ?? "", out string color) &&
                          !string.IsNullOrEmpty(color))
                    {
                        DetailDemandePaiement.EtatBackground = color;
                    }
                    SetButtonsVisbility(DetailDemandePaiement.StatutId.GetValueOrDefault(), isExpired);
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, exception: ex);
                DetailDemandePaiement = new DtoDemandePaiementEnLigneMobileDetail();
            }
        }
        /// <summary>
        /// Check Type Paiment
        /// </summary>
        /// <returns></returns>
        /// 
        public async Task GetDetail()
        {
            // Uses the same PayementType switch as SetPayement: LIGNE needs SelectedEPaymentItem,
            // and other types need SelectedDemandePaymentItem.
            if (PayementType.Equals(EnumPayementType.LIGNE))
                await GetPayementDetail();
            else
                await GetDemandeDetail();
        }
        /// <summary>
        /// Visibilite des buttons selon El Statut de la demande et l'expiration
        /// </summary>
        /// <param name="statutId"></param>
        /// <param name="isExpired"></param>
        ///
        public void SetButtonsVisbility(int? statutId, bool isExpired = false)
        {
            // Checked in order: 310 shows both buttons; 311 to 314, or any other status when
            // isExpired is true, hides both; 0 shows only pay. Any other id, including null,
            // leaves both flags as they were, so 315 unexpired changes nothing.
            if (statutId == 310)
            {
                IsCancelVisible = true;
                IsPayVisible = true;
            }
            else if (statutId == 313 || statutId == 311 || statutId == 312 || statutId == 314 || isExpired)
            {
                IsCancelVisible = false;
                IsPayVisible = false;
            }
            else if (statutId == 0)
            {
                IsCancelVisible = false;
                IsPayVisible = true;
            }
        }
        /// <summary>
        /// Posts the EPaiement
        /// </summary>
        /// <returns></returns>
        /// 
        public async Task<string> InitierEPayment(string postParam)
        {
            // Forwards postParam unchanged. Unlike the other service calls here, exceptions are
            // not caught and reach the caller.
            var epaymentService = new EpaymentService();
            return await epaymentService.InitierEPayment(postParam);
        }
        public ICommand ChangeCollapsed_Command
        {
            get
            {
                // Each read of the property builds a new Command that toggles the tapped line.
                return new Command<DtoLignePaiementEnligneMobile>(x =>
                {
                    ChangeCollapsedItem(x);
                });
            }
        }
        public void ChangeCollapsedItem(DtoLignePaiementEnligneMobile x)
        {
            x.IsCollapsed = !x.IsCollapsed;
            // ImgRotation follows the flag: 180 when collapsed, 0 when expanded.
            x.ImgRotation = x.IsCollapsed ? 180 : 0;
        }
        public Command<string> Cherche_Command
        {
            get
            {
                // Each read builds a new filtering command. A null key, or a search before
                // TempPaymentList has loaded, throws inside the try and only shows the error.
                return new Command<string>(key =>
                {
                    try
                    {
                        key = key.ToLower();
                        // Matching is case-insensitive on the status and a substring match on the
                        // id digits; an empty key matches every line. For key "12",
                        // DemandePaiementId 3120 matches, and key "cours" matches status "En
                        // cours".
                        var newList = this.TempPaymentList
                            .Where(his => his.DemandePaiementId.ToString().Contains(key)
                              || ((his.StatutActuel) ?? "").ToLower().Contains(key)).ToList();

                        this.PaymentList = new ObservableCollection<DtoLignePaiementEnligneMobile>(newList);
                    }
                    catch (Exception ex)
                    {
                        AppsHelper.Snack(ex.Message, exception: ex);
                    }
                });
            }
        }
        public Command<string> Cherche_Historique_Command
        {
            get
            {
                return new Command<string>(key =>
                {
                    try
                    {
                        key = key.ToLower();
                        // Same filter as Cherche_Command, applied to TempHistoriqueList and keyed
                        // on DemandePaiementEnLigneId.
                        var newList = this.TempHistoriqueList
                            .Where(his => his.DemandePaiementEnLigneId.ToString().Contains(key)
                              || ((his.StatutActuel) ?? "").ToLower().Contains(key)).ToList();

                        this.HistoriqueList = new ObservableCollection<DtoDemandePaiementEnLigneMobileInitEdit>(newList);
                    }
                    catch (Exception ex)
                    {
                        AppsHelper.Snack(ex.Message, exception: ex);
                    }
                });
            }
        }
        public Command Historique_Command
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // The history page is bound to this same instance, so history loading and
                        // filtering share the state above.
                        await Application.Current.MainPage.Navigation.PushAsyncSingle(new E_PaymentHistoriquePage(this));

                    }
                    catch (Exception ex)
                    {
                        AppsHelper.Snack(ex.Message, exception: ex);
                    }
                });
            }
        }
    }
}
